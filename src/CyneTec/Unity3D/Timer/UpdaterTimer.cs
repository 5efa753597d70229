/*
 * Counts Unity frames while IsEnabled is set and raises Tick once the count passes UpdateCount,
 * then either stops or starts counting again when IsLooped is set. Begin arms it and resets the
 * count, and disabling the component can stop it and also destroy it.
 */
using System;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Timer
{
  public class UpdaterTimer : MonoBehaviour
  {
    #region Properties
    public int UpdateCount;
    public bool IsEnabled;
    public bool StopOnDisable = true;
    public bool IsLooped;
    public bool DestroyOnDisable;
    private float _currectUpdateCount;
    #endregion

    public event EventHandler Tick;

    public void Stop()
    {
      IsEnabled = false;
    }

    public void Begin()
    {
      IsEnabled = true;
      _currectUpdateCount = 0;
    }

    protected virtual void OnTick()
    {
      var handler = Tick;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    private void Update()
    {
      if (! IsEnabled) return;
      _currectUpdateCount++;
      // For example, with UpdateCount 2 the count reaches 3 on the third Update after Begin, and
      // Tick fires on that frame.
      if (_currectUpdateCount > UpdateCount)
      {
        _currectUpdateCount = UpdateCount;
        OnTick();
        if (!IsLooped)
        {
          IsEnabled = false;
        }

        _currectUpdateCount = 0;
      }
    }

    void OnDisable()
    {
      if (StopOnDisable)
      {
        IsEnabled = false;
      }

      if (DestroyOnDisable)
      {
        // This removes only this component; the game object stays.
        Destroy(this);
      }
    }
  }
}
