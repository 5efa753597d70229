/*
 * Base MonoBehaviour for pop-ups, with an optional drop-in and shrink-out animation applied to the
 * transform a subclass names. Both animations run through a Storyboard component added to the
 * pop-up. The static AnimateOpenClose switches them for every pop-up at once. ClosedEvent is
 * raised from OnDestroy, not from Close, so listeners hear of the close only when the object is
 * destroyed.
 */
using Assets.CyneTec.Unity3D.Animations;
using EasingFunction = Assets.CyneTec.Unity3D.Animations.EasingFunction;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Popup
{
    public abstract class PopUpBase : MonoBehaviour
{
    public UIWidget Background;
	protected abstract Transform ObjectForOpenCloseAnimation { get; }
    public static bool AnimateOpenClose = true;

	public event System.Action ClosedEvent;
	protected virtual void OnClosedEvent()
	{
		var handler = ClosedEvent;
		if (handler != null) handler();
	}

	protected virtual void Awake()
	{
        // Subclasses that override Awake must call this. ObjectForOpenCloseAnimation must already
        // resolve here, because it is read at this point.
        if (AnimateOpenClose)
            AnimateOpen(ObjectForOpenCloseAnimation);
    }

	private void AnimateOpen(Transform objectToMove)
	{
		// Moves the object to y = Screen.height, keeping its x; that is the value the one-second
		// bounce animation starts from.
		objectToMove.localPosition = new Vector3(objectToMove.localPosition.x, Screen.height);
		var animation = new DoubleAnimation
		                	{Duration = System.TimeSpan.FromSeconds(1),
		                		EasingFunction = new EasingFunction.BounceEase{EasingMode = EasingFunction.EasingMode.EaseOut}, From = Screen.height};
		animation.Tick += value =>
                          {
                          	objectToMove.localPosition = new Vector3(objectToMove.localPosition.x, (float) value);
                          };
        var storyboard = gameObject.AddComponent<Storyboard>();
		storyboard.Children.Add(animation);
		storyboard.Begin();
	}

    protected virtual void Start()
    {
    }

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
	    OnClosedEvent();
	}

	public virtual void Close(System.Action onComplete)
	{
        if (AnimateOpenClose)
        {
            // Buttons stop reacting before the 0.25-second shrink starts.
            DisableTouches();
            AnimateClose(ObjectForOpenCloseAnimation, onComplete);
        }
        else if (onComplete != null)
            onComplete();
	}

	private void AnimateClose(Transform objectToScale, System.Action onComplete)
	{
		var animation = new DoubleAnimation{Duration = System.TimeSpan.FromSeconds(0.25), From = objectToScale.transform.localScale.x};
		animation.Tick += value =>
							{
								// Scale and Background alpha share the animated value, so the
								// backdrop fades as the pop-up shrinks.
								objectToScale.transform.localScale = (float)value * Vector3.one;
		                        if (Background != null)
		                        {
		                            Background.alpha = (float) value;
		                        }
							};
		var storyboard = gameObject.AddComponent<Storyboard>();
		storyboard.Children.Add(animation);
		storyboard.Begin();
		storyboard.Completed += (sender, args) => { if (onComplete != null) onComplete(); };
	}

    protected virtual void DisableTouches()
    {
        var colliders = gameObject.GetComponentsInChildren<Collider>();

        foreach (var collider in colliders)
        {
            // Every child collider except the Background's is turned off; subclasses override this
            // method to switch off only their buttons.
            if (Background != null && collider.gameObject == Background.gameObject)
            {
                continue;
            }
            collider.enabled = false;
        }
    }

    
}
}
