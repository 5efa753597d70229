/*
 * Keeps a box collider sized and centred as fractions of a UI widget, recomputing it every frame
 * in the editor as well as in play. A BoxCollider2D is used when present; otherwise, a 3D
 * BoxCollider is set, and its z size and centre become 0. For example, a 200x100 widget with
 * RelativeSize (0.5, 1) and RelativeCenterPosition (0.25, 0) gives a size of (100, 100) and a
 * centre of (50, 0).
 */
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
    [ExecuteInEditMode]
    public class BoxCollider2DRelativeSize : MonoBehaviour
    {
        private BoxCollider2D _boxCollider2D;
        private BoxCollider _boxCollider;

        public UIWidget ParentWidget;

        public Vector2 RelativeSize;
        public Vector2 RelativeCenterPosition;

        private void Awake()
        {
            // Without an assigned widget, the component's own UIWidget is used.
            if (ParentWidget == null)
                ParentWidget = GetComponent<UIWidget>();

            _boxCollider2D = GetComponent<BoxCollider2D>();
            _boxCollider = GetComponent<BoxCollider>();
        }

        private void Update()
        {
            if (_boxCollider2D != null)
            {
                _boxCollider2D.size = new Vector2(
                    ParentWidget.width * RelativeSize.x,
                    ParentWidget.height * RelativeSize.y);
                _boxCollider2D.center = new Vector2(
                    ParentWidget.width * RelativeCenterPosition.x,
                    ParentWidget.height * RelativeCenterPosition.y);
            }
            else
            {
                if (_boxCollider != null)
                {
                    _boxCollider.size = new Vector2(
                     ParentWidget.width * RelativeSize.x,
                     ParentWidget.height * RelativeSize.y);
                    _boxCollider.center = new Vector2(
                        ParentWidget.width * RelativeCenterPosition.x,
                        ParentWidget.height * RelativeCenterPosition.y);
                }
            }
        }
    }
}
