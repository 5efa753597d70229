/*
 * Moves the game page on to its next task. Start caches the GamePageBase found on GamePage, and
 * OnClick calls NextTask only if one was found.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Pages
{
	public class UIButtonNextTask : MonoBehaviour {

		public GameObject GamePage;
		private GamePageBase _gamePageBase;

		protected virtual void Start()
		{
			_gamePageBase = GamePage.GetComponent<GamePageBase>();
			if (_gamePageBase == null)
			{
				Debug.LogError("Can not find game page under this GameObject:" + GamePage);
				return;
			}
		}

		protected virtual void OnClick()
		{
			if (_gamePageBase != null)
			{
				_gamePageBase.NextTask();
			}
		}

	}
}
