/*
 * Base for notifications parsed from JSON. The constructor reads "id" and "type"; subclasses
 * implement Show on a page and hook OnPopUpClosed to the pop-up's ClosedEvent. Show-later state
 * lives in the static Options provider, which must be assigned before NeedShowLater or
 * DoNotShowLater is called.
 */
using Assets.CyneTec.Unity3D.LocalStorage;
using Assets.CyneTec.Unity3D.Pages;
using Boomlagoon.JSON;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Popup
{
    public abstract class NotificationBase
    {
        public static OptionsProviderBase Options;
        private const string NotificationPrefix = "notification_";
        public abstract void Show(PageBase page);
        
        protected NotificationBase(JSONObject jsonData)
        {
            Id = jsonData.GetString("id");
            Type = jsonData.GetString("type");
        }

        public event System.Action PopUpClosed;
        protected virtual void OnPopUpClosed()
        {
            if (PopUpClosed != null)
            {
                PopUpClosed();
            }
        }

        public string Type { get; private set; }
        public string Id { get; private set; }
        
        private string NotificationId()
        {
            // Example: Id "42" gives the key "notification_42".
            return NotificationPrefix + Id;
        }
        public bool NeedShowLater()
        {
            return Options.IsShowNotificationLater(NotificationId());
        }

        public void DoNotShowLater()
        {
            Options.ShowNotificationLater(NotificationId(), false);
        }
    }
}
