/*
 * Sets a section header's label text; empty text also serves as a spacer.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.MoreGames
{
  public class UIMoreGamesHeader : MonoBehaviour
  {
    public UILabel Label;

    public void SetLable(string text)
    {
      Label.text = text;
    }
  }
}
