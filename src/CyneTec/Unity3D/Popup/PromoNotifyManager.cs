using System.Collections.Generic;
using System.Linq;

namespace Assets.CyneTec.Unity3D.Popup
{
    /// <summary>
    /// Holds the notification helpers and shows their pop-ups once per launch: the helpers are asked
    /// in order of Priority, highest first, and each due pop-up is shown when the one before it
    /// closes. A helper that is not shown unloads what it loaded.
    /// </summary>
    public class PromoNotifyManager
    {
        private readonly List<NotifyHelperBase> _helpers = new List<NotifyHelperBase>();
        private Queue<NotifyHelperBase> _queue;
        private NotifyHelperBase _shownHelper;

        public void Add(NotifyHelperBase helper)
        {
            _helpers.Add(helper);
        }

        /// <summary>
        /// The first call queues every helper and shows the first due pop-up. Later calls do nothing:
        /// a pop-up is already waiting to close, or every helper has had its turn.
        /// </summary>
        public void ShowPopUps()
        {
            if (_queue != null) return;

            // OrderByDescending is stable, so helpers of equal priority keep the order they were
            // added in.
            _queue = new Queue<NotifyHelperBase>(_helpers.OrderByDescending(helper => helper.Priority));
            foreach (var helper in _queue)
            {
                helper.Init();
            }

            ShowNext();
        }

        private void ShowNext()
        {
            if (_shownHelper != null)
            {
                _shownHelper.PopUpClosedEvent -= ShowNext;
                _shownHelper = null;
            }

            while (_queue.Count > 0)
            {
                NotifyHelperBase helper = _queue.Dequeue();
                if (!helper.NeedShowPopUp)
                {
                    helper.UnloadResoursesIfNotShowed();
                    continue;
                }

                _shownHelper = helper;
                helper.PopUpClosedEvent += ShowNext;
                if (helper.ShowPopUp())
                {
                    return;
                }

                // Nothing was shown (a check without a pop-up), so the next helper goes at once.
                helper.PopUpClosedEvent -= ShowNext;
                _shownHelper = null;
            }
        }
    }
}
