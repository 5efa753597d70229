using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.Popup;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Pages
{
	/// <summary>
	/// One screen of the application. The NavigationController shows and hides pages and calls the
	/// navigation methods: OnNavigatedFrom on the page left, OnNavigatedTo on the page shown, then the
	/// two Completed calls. Pop-ups are created on a page and closed with GoBack.
	/// </summary>
	public class PageBase : MonoBehaviour
	{
		#region Properties

		/// <summary>
		/// The screen size the page was laid out for.
		/// </summary>
		public Vector2 InitScreenSize = new Vector2(1920, 1200);

		/// <summary>
		/// Pop-ups open on this page, the last one on top. A pop-up leaves the list when GoBack
		/// closes it or when it is destroyed.
		/// </summary>
		public List<PopUpBase> PopUps
		{
			get { return _popUps; }
		}

		#endregion

		#region Fields

		private readonly List<PopUpBase> _popUps = new List<PopUpBase>();

		#endregion

		#region Life cycle

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		#endregion

		#region Navigation

		/// <summary>
		/// Called after the page is shown; arg is what the navigating code passed, or null on the way
		/// back.
		/// </summary>
		public virtual void OnNavigatedTo(object arg)
		{
		}

		/// <summary>
		/// Called while the page is still shown, before it is hidden.
		/// </summary>
		public virtual void OnNavigatedFrom()
		{
		}

		public virtual void OnNavigatedToCompleted()
		{
		}

		public virtual void OnNavigatedFromCompleted()
		{
		}

		#endregion

		#region Pop-ups

		/// <summary>
		/// A text pop-up from the application's TextPopUpPrefab.
		/// </summary>
		public TextPopUp CreatePopUp()
		{
			return CreatePopUp<TextPopUp>(ApplicationBase.Current.TextPopUpPrefab);
		}

		/// <summary>
		/// An image pop-up from the application's ImagePopUpPrefab; the caller gives it its texture
		/// through Init.
		/// </summary>
		public ImagePopUp CreateImagePopUp()
		{
			return CreatePopUp<ImagePopUp>(ApplicationBase.Current.ImagePopUpPrefab);
		}

		public SimpleImagePopUp CreateSimpleImagePopUp(GameObject prefab)
		{
			return CreatePopUp<SimpleImagePopUp>(prefab);
		}

		/// <summary>
		/// The pop-up is made a child of the page and shown, so it wakes and starts its open
		/// animation; it hides with the page.
		/// </summary>
		private T CreatePopUp<T>(GameObject prefab) where T : PopUpBase
		{
			GameObject popUpObject = NGUITools.AddChild(gameObject, prefab);
			popUpObject.SetActive(true);
			T popUp = popUpObject.GetComponent<T>();
			_popUps.Add(popUp);
			popUp.ClosedEvent += () => _popUps.Remove(popUp);
			Debug.Log("navigate: " + name + " -> " + popUpObject.name);
			return popUp;
		}

		#endregion
	}
}
