using UnityEngine;

namespace ViewFrame
{
	/// <summary>
	/// Base of every screen. Awake runs SetWindowID then InitWindowOnAwake, so ID, Type and the view's static
	/// Instance exist as soon as ViewManager has instantiated the prefab.
	/// </summary>
	public class BaseView : MonoBehaviour
	{
		private ViewID _id;

		// Views that never set a type (home, main) are the full-screen base screens and sit on the fixed root.
		private ViewType _type = ViewType.Fixed;

		public ViewID ID
		{
			get { return _id; }
			protected set { _id = value; }
		}

		public ViewType Type
		{
			get { return _type; }
			protected set { _type = value; }
		}

		protected void Awake()
		{
			SetWindowID();
			InitWindowOnAwake();
		}

		/// <summary>
		/// Subclasses assign ID here.
		/// </summary>
		protected virtual void SetWindowID()
		{
		}

		/// <summary>
		/// Subclasses set Type and Instance and look up their widgets here.
		/// </summary>
		protected virtual void InitWindowOnAwake()
		{
		}

		/// <summary>
		/// The ViewWidget on the descendant named name, searched on each call so that inactive containers and
		/// widgets added later are found; null when there is none.
		/// </summary>
		protected ViewWidget GetWidget(string name)
		{
			ViewWidget[] widgets = GetComponentsInChildren<ViewWidget>(true);
			for (int i = 0; i < widgets.Length; i++)
			{
				if (widgets[i].name == name)
					return widgets[i];
			}
			return null;
		}
	}
}
