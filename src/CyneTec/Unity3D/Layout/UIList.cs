using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Layout
{
	/// <summary>
	/// This script, when attached to a parent object, will make its children line up in a list.
	/// It's a handy alternative to a UIGrid -- use it when you don't know or don't care about
	/// the number of rows and columns you will have.
	/// </summary>

	public class UIList : MonoBehaviour
	{
		public enum Arrangement { Horizontal, Vertical }

		public bool animateSmoothly = false;

		/// <summary>
		/// Whether items will be arranged vertically or horizontally.
		/// </summary>

		public Arrangement arrangement = Arrangement.Vertical;

		/// <summary>
		/// Whether items will be sorted by their name before repositioning or not.
		/// </summary>

		public bool sorted = false;

		/// <summary>
		/// If set to 'true' inactive children will be skipped.
		/// </summary>

		public bool hideInactive = true;

		// If 'false', OnReposition() in Play mode only flags a pending reposition
		private bool mStarted = false;

		/// <summary>
		/// Whether OnReposition() will be called on Update() or not.
		/// </summary>

		public bool Reposition = false;

		/// <summary>
		/// If 'false', the items get repositioned on every Update().
		/// </summary>

		public bool RunOnlyOnce = true;

		/// <summary>
		/// Cache the initial animation state.
		/// </summary>

		void Start ()
		{
			mStarted = true;
			// The first layout is forced to run without smooth animation, then the setting is put
			// back.
			bool smoothAnim = animateSmoothly;
			animateSmoothly = false;
			OnReposition();
			animateSmoothly = smoothAnim;
		}

		/// <summary>
		/// Reposition the items when requested.
		/// </summary>

		void Update ()
		{
			// With RunOnlyOnce off, this lays out the list again on every frame.
			if (!RunOnlyOnce) Reposition = true;
			
			if (Reposition) OnReposition();
		}

		/// <summary>
		/// This is an ordinal-insensitive comparison by culture, so names sort alphabetically
		/// rather than by number: "Item10" comes before "Item2".
		/// </summary>
		public static int SortByName (Transform a, Transform b)
		{
			return string.Compare(a.name, b.name);
		}

		/// <summary>
		/// Align all objects within the specified game object.
		/// </summary>
		
		[ContextMenu("Execute")]
		public void OnReposition ()
		{
			// Not started yet in Play mode: defer until Start()
			if (UnityEngine.Application.isPlaying && !mStarted)
			{
				Reposition = true;
				return;
			}

			// Get the list of children
			Reposition = false;
			Transform myTrans = transform;
			float offset = 0;
			float updYOffset = 0;
			List<Transform> list = new List<Transform>();

			if(sorted) {
				for (int i = 0; i < myTrans.childCount; ++i) {
					Transform t = myTrans.GetChild(i);
				
					if (t) {
						if (!hideInactive || NGUITools.GetActive(t.gameObject)) {
							list.Add(t);
						}
					}
				}
				list.Sort(SortByName);
			} else {
				for (int i = 0; i < myTrans.childCount; ++i) {
					list.Add(myTrans.GetChild(i));
				}
			}

			// Arrange all objects sequentially
			for (int i = 0; i < list.Count; ++i) {
				Transform t = list[i];
				
				bool ignore = !NGUITools.GetActive(t.gameObject) && hideInactive;

				if (!ignore) {
					var col = t.gameObject.GetComponent<BoxCollider>();
					// Items without a BoxCollider take no slot and keep their position; the next
					// item fills the gap.
					if(col == null) continue;
					var x = col.size.x;
					var y = col.size.y;
					var z = t.localPosition.z;
					
					// The half-size shift only applies when the first child is laid out, so if it
					// is skipped the list keeps no half-size shift.
					if (i == 0) {
						if (arrangement == Arrangement.Horizontal) {
							offset -= x * 0.5f;
						} else {
							updYOffset -= y * 0.5f;
						}
					}
					
					// Each item is centred on its slot, and Y grows downward, so the list runs
					// from the parent's origin to the right or down.
					t.localPosition = new Vector3(offset + x * 0.5f, -(updYOffset + y * 0.5f), z);
					
					if (arrangement == Arrangement.Horizontal) {
						offset += x;
					} else {
						updYOffset += y;
					}
				}
			}

			// Update the scroll bars of the containing scroll view
			UIScrollView drag = NGUITools.FindInParents<UIScrollView>(gameObject);
			// Refreshes scroll bars so they match the new content size.
			if (drag != null) drag.UpdateScrollbars(true);
		}
	}
}
