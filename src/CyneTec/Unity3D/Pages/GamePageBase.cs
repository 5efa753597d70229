/*
 * Abstract page with next and previous task steps; on Start it attaches task-button components
 * that point back to this page, then runs the base Start.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Pages
{
  public abstract class GamePageBase : PageBase
  {
    public GameObject NextButton;
    public GameObject PrevButton;
    public abstract void NextTask();
    public abstract void PrevTask();

    protected override void Start()
    {
      // Skipped when the button is unset or already has the component, so components aren't
      // duplicated.
      if (NextButton != null && NextButton.GetComponent<UIButtonNextTask>() == null)
      {
        var nextTask = NextButton.AddComponent<UIButtonNextTask>();
        nextTask.GamePage = gameObject;
      }

      if (PrevButton != null && PrevButton.GetComponent<UIButtonPrevTask>() == null)
      {
        var prevTask = PrevButton.AddComponent<UIButtonPrevTask>();
        prevTask.GamePage = gameObject;
      }

      base.Start();
    }
  }
}
