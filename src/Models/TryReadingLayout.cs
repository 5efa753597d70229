/*
 * Base for the reading layouts: subclasses decide how corners are filled and shown, while
 * resetting the skate, cancelling animations and toggling touch default to the shared skate
 * texture and CornersManager.
 */
using UnityEngine;

namespace Assets.Models
{
  public abstract class TryReadingLayout : MonoBehaviour
  {
    public UITexture SkateTexture;

    public CornersManager CornersManager;

    public abstract void SetCorners(Classes.Models.TryReading.SkateAnimal[] animals);

    public abstract void ShowLayout();

    public virtual void SetSkateOnPlace()
    {
      SkateTexture.transform.localPosition = new Vector3(0, 0);
    }

    public virtual void CancelAnimations()
    {
      CornersManager.CancelAnimations();
    }

    public virtual void SetTouchStatus(bool enableTouches)
    {
      CornersManager.SetCornersTouchStatus(enableTouches);
    }
  }
}
