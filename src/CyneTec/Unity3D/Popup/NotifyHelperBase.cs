/*
 * Contract for helpers that prepare and show one pop-up. Callers read Priority, Status and
 * NeedShowPopUp, and subclasses raise PopUpClosedEvent through OnPopUpClosedEvent, which copies
 * the handler before checking it.
 */
namespace Assets.CyneTec.Unity3D.Popup
{
    public abstract class NotifyHelperBase
    {
        public abstract void Init();

        public abstract bool ShowPopUp();

        public abstract bool NeedShowPopUp { get; }

        public abstract void UnloadResoursesIfNotShowed();

        public event System.Action PopUpClosedEvent;

        public int Priority { get; set; }

        public NotifyStatus Status { get; set; }

        protected virtual void OnPopUpClosedEvent()
        {
            var handler = PopUpClosedEvent;
            if (handler != null) handler();
        }
    }
}
