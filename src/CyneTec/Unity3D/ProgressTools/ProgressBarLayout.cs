/*
 * Names two progress bar placements, top or bottom of the screen.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ProgressTools
{
    public enum ProgressBarLayout
    {
        TopOfScreen, BottomOfScreen
    }
}
