/*
 * Drives a set of corner answer buttons as one group. It re-raises any button's click through a
 * single event, gives each button an animal and the matching sprite, switches touch and visibility
 * for all of them, and fades the group's alpha with a Storyboard. GetCorrectCornerCoordinates
 * later finds the button holding a given animal.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.Scripts.Models.TryReading;
using UnityEngine;

namespace Assets.Models
{
  public class CornersManager : MonoBehaviour
  {
    public UICornerAnswer[] CornerButtons;
    [HideInInspector] public event EventHandler OnClickedCorner;

    void Start()
    {
      foreach (var button in CornerButtons)
      {
        // The sender passed on is the clicked button itself, with null args, so listeners can tell
        // which corner was hit.
        button.Clicked += (sender, args) =>
        {
          if (OnClickedCorner != null)
            OnClickedCorner(sender, null);
        };
      }
    }

    public Transform GetCorrectCornerCoordinates(Classes.Models.TryReading.SkateAnimal rightAnimal)
    {
      foreach (UICornerAnswer btn in CornerButtons)
        if (btn.Animal == rightAnimal)
          return btn.transform;
      return null;
    }

    public void SetCorners(Classes.Models.TryReading.SkateAnimal[] animals, bool helmets)
    {
      foreach (UICornerAnswer answer in CornerButtons)
      {
        // The index pairs each button with the animal at the same position, so animals needs at
        // least as many entries as CornerButtons.
        int i = Array.IndexOf(CornerButtons, answer);
        answer.Animal = animals[i];
        // The sprite that shows the animal is taken from the button's first child.
        var animalTexture = answer.transform.GetChild(0).GetComponent<UISprite>();
        string imgName = helmets ? animals[i].GetHelmetCaptionImageName() : animals[i].GetHeadImageName();
        animalTexture.spriteName = imgName;
      }
    }

    public void SetCornersTouchStatus(bool enalbeTouch)
    {
      foreach (UICornerAnswer answer in CornerButtons)
      {
        answer.EnableTouch = enalbeTouch;
      }
    }

    public void SetCornersActive(bool value)
    {
      foreach (UICornerAnswer answer in CornerButtons)
      {
        answer.gameObject.SetActive(value);
      }
    }

    public void AnimateAlphaCorners(float from, float to, int durationMsec, Action onCompleteAction)
    {
      // A new Storyboard component is added on every call, and CancelAnimations destroys the first
      // one found.
      var storyboard = gameObject.AddComponent<Storyboard>();

      var widget = gameObject.GetComponent<UIWidget>();
      var animation = new DoubleAnimation
      {
        Duration = System.TimeSpan.FromMilliseconds(durationMsec),
        From = from,
        To = to
      };
      animation.Tick +=
        value =>
          {
            // The UIWidget on this GameObject is faded, not each button separately.
            widget.alpha =  (float) value;
          };

      storyboard.Children.Add(animation);
      storyboard.Begin();
      storyboard.Completed +=
        (sender, args) =>
          {
            if (onCompleteAction != null)
            {
              onCompleteAction();
            }
          };
    }

    public void CancelAnimations()
    {
      DestroyImmediate(gameObject.GetComponent<Storyboard>());
    }
  }
}
