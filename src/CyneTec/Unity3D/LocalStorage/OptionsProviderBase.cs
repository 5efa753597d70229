using System;
using System.Globalization;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.LocalStorage
{
    /// <summary>
    /// Options kept in PlayerPrefs. Each value is stored as text together with the name of its type,
    /// so it is read back as the same type that was saved: a bool comes back as a bool, a DateTime as
    /// a DateTime, and a cast to another type throws.
    /// </summary>
    public class OptionsProviderBase
    {
        private const char TypeSeparator = ':';

        private const string LaunchCountName = "LaunchCount";
        private const string FirstLaunchName = "FirstLaunch";
        private const string MbRateWasShowedName = "MbRateWasShowed";
        private const string CreditPopupShowNextTimeName = "CreditPopupShowNextTime";
        private const string CreditPopupShowCountName = "CreditPopupShowCount";
        private const string IsActivatedName = "IsActivated";
        private const string PromoShownPrefix = "promo_shown_";

        /// <summary>
        /// Returns defaultValue while nothing is saved under key.
        /// </summary>
        public object GetValueOrDefault(string key, object defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }

            // Saved as "<type>:<text>"; a null value is saved with an empty type.
            string stored = PlayerPrefs.GetString(key);
            int separatorIndex = stored.IndexOf(TypeSeparator);
            string typeName = stored.Substring(0, separatorIndex);
            string text = stored.Substring(separatorIndex + 1);
            if (typeName.Length == 0)
            {
                return null;
            }

            Type type = Type.GetType(typeName);
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public void Save(string key, object value)
        {
            string text;
            if (value == null)
            {
                text = string.Empty;
            }
            else if (value is DateTime)
            {
                text = ((DateTime) value).ToString("o", CultureInfo.InvariantCulture);
            }
            else
            {
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            string typeName = value == null ? string.Empty : value.GetType().FullName;
            PlayerPrefs.SetString(key, typeName + TypeSeparator + text);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Counted once per start by the application; the first start is 1.
        /// </summary>
        public int LaunchCount
        {
            get { return (int) GetValueOrDefault(LaunchCountName, 0); }
            set { Save(LaunchCountName, value); }
        }

        /// <summary>
        /// Saved on the first start; until then it reads as now.
        /// </summary>
        public DateTime FirstLaunch
        {
            get { return (DateTime) GetValueOrDefault(FirstLaunchName, DateTime.Now); }
            set { Save(FirstLaunchName, value); }
        }

        public bool MbRateWasShowed
        {
            get { return (bool) GetValueOrDefault(MbRateWasShowedName, false); }
            set { Save(MbRateWasShowedName, value); }
        }

        /// <summary>
        /// The credit pop-up may show until something stores false.
        /// </summary>
        public bool CreditPopupShowNextTime
        {
            get { return (bool) GetValueOrDefault(CreditPopupShowNextTimeName, true); }
            set { Save(CreditPopupShowNextTimeName, value); }
        }

        public int CreditPopupShowCount
        {
            get { return (int) GetValueOrDefault(CreditPopupShowCountName, 0); }
            set { Save(CreditPopupShowCountName, value); }
        }

        /// <summary>
        /// Set by a successful promo-code activation.
        /// </summary>
        public bool IsActivated
        {
            get { return (bool) GetValueOrDefault(IsActivatedName, false); }
            set { Save(IsActivatedName, value); }
        }

        public bool IsPromoShown(string promo)
        {
            return (bool) GetValueOrDefault(PromoShownPrefix + promo, false);
        }

        public void MarkPromoAsShown(string promo)
        {
            Save(PromoShownPrefix + promo, true);
        }

        /// <summary>
        /// A notification is shown again until it is told otherwise.
        /// </summary>
        public bool IsShowNotificationLater(string notificationId)
        {
            return (bool) GetValueOrDefault(notificationId, true);
        }

        public void ShowNotificationLater(string notificationId, bool showLater)
        {
            Save(notificationId, showLater);
        }
    }
}
