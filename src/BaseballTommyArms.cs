/*
 * Hooks for the arm's bat-swing animation. The owner assigns OnHalfOfHit and OnHitCompleted, and
 * HalfOfHit and HitCompleted invoke them when they are set. LayoutHitBase moves and rotates the
 * hit collider to one of five poses scaled by the widget's size.
 */
using System;
using UnityEngine;

public class BaseballTommyArms : MonoBehaviour
{
    private static readonly Vector3[] AnimationPositionsForBoxCollider =
    {
        new Vector3(0.3298969f, -0.085324235f, 17.75f),
        new Vector3(0.30927834f, -0.023412969f, 15.22f),
        new Vector3(0.30927834f, 0.03890785f, 20.82f),
        new Vector3(0.29209623f, 0.09897611f, 26.6f),
        new Vector3(0.17039473f, 0.099565215f, 33.5f)
    };

    public GameObject ColliderForHit;

    private UIWidget _widget;

    public Action OnHalfOfHit { private get; set; }
    
    public Action OnHitCompleted { private get; set; }

    private void Awake()
    {
        _widget = gameObject.GetComponent<UIWidget>();
    }

    public void HalfOfHit()
    {
        if (OnHalfOfHit != null)
            OnHalfOfHit();
    }

    public void HitCompleted()
    {
        if (OnHitCompleted != null)
            OnHitCompleted();
    }

    /// <summary>
    /// positionNumber is 1-based, from 1 to 5. x and y are fractions of the widget's width and
    /// height, and z is the angle in degrees; pose 1 on a 200-wide widget puts the collider at x ≈
    /// 66.
    /// </summary>
    public void LayoutHitBase(int positionNumber)
    {
        ColliderForHit.transform.localPosition =
            new Vector2(AnimationPositionsForBoxCollider[positionNumber - 1].x * _widget.width,
                        AnimationPositionsForBoxCollider[positionNumber - 1].y * _widget.height);
        ColliderForHit.transform.localEulerAngles = new Vector3(0, 0, AnimationPositionsForBoxCollider[positionNumber - 1].z);
    }

    public void EnableCollider()
    {
        ColliderForHit.collider2D.enabled = true;
    }
    
    public void DisableCollider()
    {
        ColliderForHit.collider2D.enabled = false;
    }
}
