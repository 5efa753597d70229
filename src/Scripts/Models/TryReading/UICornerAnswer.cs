/*
 * One corner answer button: it holds the animal it stands for, re-raises OnClick as Clicked with
 * itself as sender, and lets touch be switched through its BoxCollider.
 */
using System;
using Assets.Classes.Models.TryReading;
using UnityEngine;

namespace Assets.Scripts.Models.TryReading
{
  public class UICornerAnswer : MonoBehaviour
  {
    [HideInInspector] public SkateAnimal Animal;
    [HideInInspector] public event EventHandler Clicked;

    private BoxCollider _boxCollider;

    public bool EnableTouch
    {
      set
      {
        // Until Awake has cached the collider, setting EnableTouch does nothing.
        if (_boxCollider != null)
        {
          _boxCollider.enabled = value;
        }
      }
    }

    // ReSharper disable UnusedMember.Local
    private void Awake()
    // ReSharper restore UnusedMember.Local
    {
      _boxCollider = GetComponent<BoxCollider>();
    }

    public void OnClick()
    {
      if (Clicked != null)
        Clicked(this, null);
    }
  }
}
