/*
 * Builds a horizontal progress bar out of prefabs and fills it from a progress value.
 * DrawProgressItems clears the children, creates ItemsCount + 1 items joined by ItemsCount
 * segments, centres them in a row and moves the bar to the top or bottom of the screen. It must
 * run before FillProgress, which does nothing until then. Between FillProgress calls,
 * _itemsAlreadyMarked records how far the bar was filled, so only newly reached items get
 * animated. Those items are filled from a callback that a segment runs when its width animation
 * completes.
 */
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ProgressTools
{
    public class ProgressBar : MonoBehaviour
    {
        /// <summary>
        /// Number of segments; the bar holds one more item than this, so 3 gives 4 items, with the
        /// first standing for progress 0 and the last for progress 1.
        /// </summary>
        public int ItemsCount;
        public int ItemDepth = 36;
        public ProgressBarLayout Layout;
        public ProgressItemBase ProgressItemPrefab;
        public ProgressSegment ProgressSegmentPrefab;
        public float XItemOffset = 0.4f;
        public float XItemPadding = 0.32f;
        public float YScreenOffset = 0.02f;
        private List<ProgressItemBase> _progressItems;
        private List<ProgressSegment> _progressSegments;
        /// <summary>
        /// Index of the highest item filled by the previous FillProgress; items above it up to the
        /// new target count as newly reached.
        /// </summary>
        private ushort _itemsAlreadyMarked;

        public void DrawProgressItems()
        {
            // Clearing the children first keeps repeated draws from stacking copies, and the null
            // makes FillProgress a no-op if the count check below fails.
            gameObject.RemoveAllChild();
            _progressItems = null;

            if (ItemsCount <= 0)
            {
                Debug.LogError("ProgressBar: incorrect ItemsCount", gameObject);
                return;
            }

            // Items and segments must exist before LayoutItems reads their widths and positions
            // the segments between them.
            InitItems();
            LayoutItems();
            LayoutProgressBar();

            _itemsAlreadyMarked = 0;
        }

        private void LayoutItems()
        {
            // Each step is item width times (1 + XItemOffset). With width 40 and offset 0.4 the
            // step is 56, so with ItemsCount 3 the start is -84 and the items land at -84, -28, 28
            // and 84, centred on zero.
            float itemWidth = _progressItems[0].GetWidth() * (1 + XItemOffset);
            float itemPosition = -0.5f * itemWidth * ItemsCount;
            // Every item shares the Y offset taken from the first item.
            float itemYPosition = GetItemYPosition(_progressItems[0]);

            foreach (ProgressItemBase progressItem in _progressItems)
            {
                progressItem.transform.localPosition = new Vector3(itemPosition, itemYPosition);
                // Advancing by each item's own width means items of another width shift the rest,
                // while the start assumes every item is as wide as the first.
                itemPosition += progressItem.GetWidth() * (1.0f + XItemOffset);
            }

            // Segment width is twice XItemPadding of the first item's width: 40 * 0.64 = 25.6,
            // truncated to 25 by the cast below.
            float segmentWidhtToUnmarked = _progressItems[0].GetWidth() * (XItemPadding + XItemPadding);

            for (int i = 0; i < _progressSegments.Count; i++)
            {
                ProgressSegment progressSegment = _progressSegments[i];
                // Segment i sits midway between items i and i + 1, which needs exactly one more
                // item than segments, as InitItems creates.
                float xLocalPos = (_progressItems[i].transform.localPosition.x + _progressItems[i + 1].transform.localPosition.x) * 0.5f;
                float yLocalPos = _progressItems[i].transform.localPosition.y;

                progressSegment.transform.localPosition = new Vector3(xLocalPos, yLocalPos);
                progressSegment.SetWidth((int) segmentWidhtToUnmarked);
            }
        }

        private void InitItems()
        {
            _progressItems = new List<ProgressItemBase>();
            _progressSegments = new List<ProgressSegment>();

            // The <= bound makes ItemsCount + 1 items.
            for (int i = 0; i <= ItemsCount; i++)
            {
                ProgressItemBase progressItem = Instantiate(ProgressItemPrefab) as ProgressItemBase;
                progressItem.transform.parent = gameObject.transform;
                progressItem.transform.localScale = Vector3.one;
                // The end flags are set before SetEmpty because an item's empty look can depend on
                // them, as in ProgressStar.
                progressItem.IsFirst = i == 0;
                progressItem.IsLast = i == ItemsCount;
                progressItem.Depth = ItemDepth;
                progressItem.SetEmpty();

                _progressItems.Add(progressItem);
            }

            for (int i = 0; i < ItemsCount; i++)
            {
                ProgressSegment progressSegment = Instantiate(ProgressSegmentPrefab) as ProgressSegment;
                progressSegment.transform.parent = gameObject.transform;
                progressSegment.transform.localScale = Vector3.one;
                progressSegment.Depth = ItemDepth;
                // Segment i covers the stretch from i to i + 1 of progress measured in items.
                progressSegment.CountMarketStarsBefore = i;
                progressSegment.SetEmpty();

                _progressSegments.Add(progressSegment);
            }
        }

        private void LayoutProgressBar()
        {
            // Only the screen Y is used; it goes through the main camera into the parent's local
            // space, so a main camera and a parent transform are required.
            Vector3 wPos = Camera.main.ScreenToWorldPoint(new Vector3(0, GetYPosition));
            float localYPos = transform.parent.InverseTransformPoint(wPos).y;

            transform.localPosition = new Vector3(0, localYPos);
        }

        /// <summary>
        /// Screen-pixel Y of the bar's line: with height 1000 and offset 0.02 this is 980 for the
        /// top and 20 for the bottom; any other layout gives 0.
        /// </summary>
        private float GetYPosition
        {
            get
            {
                switch (Layout)
                {
                    case ProgressBarLayout.TopOfScreen:
                        return Screen.height - Screen.height*YScreenOffset;
                    case ProgressBarLayout.BottomOfScreen:
                        return Screen.height*YScreenOffset;
                }

                return 0;
            }
        }

        /// <summary>
        /// Items move half their height down from a top line or up from a bottom line, so they stay
        /// inside the screen.
        /// </summary>
        private float GetItemYPosition(ProgressItemBase item)
        {
            float multiplyer;

            switch (Layout)
            {
                case ProgressBarLayout.TopOfScreen:
                    multiplyer = -0.5f;
                    break;
                case ProgressBarLayout.BottomOfScreen:
                    multiplyer = 0.5f;
                    break;
                default:
                    multiplyer = 0;
                    break;
            }

            return multiplyer*item.GetHeight();
        }

        public void FillProgress(float progress, bool animateNewItems = true)
        {
            // Does nothing before DrawProgressItems has drawn the items, after DestroyProgress, or
            // while the bar is inactive.
            if (_progressItems == null || !gameObject.activeSelf)
            {
                return;
            }

            // Index of the last item to fill: 5 items and progress 0.5 give floor(4 * 0.5) = 2, so
            // items 0 to 2 are filled.
            var itemsToMark = (ushort) Mathf.Floor((_progressItems.Count - 1)*progress);

            // Items filled before are set again without animation; on the first call after
            // drawing, this is only item 0.
            for (int markedItemIndex = 0; markedItemIndex <= _itemsAlreadyMarked; markedItemIndex++)
            {
                _progressItems[markedItemIndex].SetFill();
            }

            // The closure needs the value from before this call, because the field is overwritten
            // at the end of the method, before any segment animation completes.
            ushort localItemsAlreadyMarked = _itemsAlreadyMarked;
            // This runs from each segment whose marked width changes, once that segment's
            // animation completes, and fills the newly reached items.
            System.Action callback = () =>
                {
                    for (int newMarkedItemIndex = localItemsAlreadyMarked + 1;
                         newMarkedItemIndex <= itemsToMark;
                         newMarkedItemIndex++)
                    {
                        if (animateNewItems)
                        {
                            _progressItems[newMarkedItemIndex].AnimateFill();
                        }
                        else
                        {
                            _progressItems[newMarkedItemIndex].SetFill();
                        }
                    }
                };

            // Items past the target are emptied at once, so lowering progress drops them without
            // animation.
            for (int unmarkedItemIndex = itemsToMark + 1;
                 unmarkedItemIndex < _progressItems.Count;
                 unmarkedItemIndex++)
            {
                _progressItems[unmarkedItemIndex].SetEmpty();
            }

            foreach (ProgressSegment segment in _progressSegments)
            {
                // Progress is passed in item units, e.g. 0.5 * 4 = 2.0, so segments 0 and 1 are
                // full.
                segment.FillProgress(progress*ItemsCount, callback, animateNewItems);
            }

            _itemsAlreadyMarked = itemsToMark;
        }

        /// <summary>
        /// Turns a count into a fraction, e.g. 2 of 4 segments gives 0.5.
        /// </summary>
        public void FillProgress(int markedItems, bool animateNewItems = true)
        {
            FillProgress(markedItems/(float) ItemsCount, animateNewItems);
        }

        /// <summary>
        /// After this, FillProgress does nothing until DrawProgressItems runs again.
        /// </summary>
        public void DestroyProgress()
        {
            gameObject.RemoveAllChild();
            _progressItems = null;
        }
    }
}
