/*
 * Builds the more-games list from the application's prefab on first navigation only, initializes
 * it and repositions its items, then defers to base navigation.
 */
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.Pages;

namespace Assets.Scripts.Pages
{
    public class MoreGamesPage : PageBase
    {
        private UIMoreGames _moreGames;

        public override void OnNavigatedTo(object arg)
        {
            if (_moreGames == null)
            {
                _moreGames = NGUITools.AddChild(gameObject, Assets.CyneTec.Unity3D.Application.ApplicationBase.Current.MoreGamesPrefab).
                    GetComponent<UIMoreGames>();

                _moreGames.Init(true);

                _moreGames.ItemsList.OnReposition();
            }

            base.OnNavigatedTo(arg);
        }
    }
}
