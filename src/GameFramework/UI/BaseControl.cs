using System;
using GameFramework.debug;
using UnityEngine;

namespace GameFramework.UI
{
	/// <summary>
	/// Abstract class for all GUI Controls
	/// </summary>
	public abstract class BaseControl : IDisposable, INavigatable, IControl
	{
		// VARIABLES
		private Rect _rect;
		private String _guid;

		// methods
		protected abstract void DoRender();

		// CONSTRUCTOR
		public BaseControl(float x, float y, float width, float height)
		{
			Rect = new Rect(x, y, width, height);
			_guid = Guid.NewGuid().ToString();
			Visible = true;
		}

		public virtual void Dispose()
		{
		}


		// PROPERTIES
		public float X
		{
			get { return Rect.x; }
			// Writes the field, not Rect, because Rect is a struct and the getter returns a copy.
			set { _rect.x = value; }
		}

		public float Y
		{
			get { return Rect.y; }
			set { _rect.y = value; }
		}

		public float Width
		{
			get { return Rect.width; }
			set { _rect.width = value; }
		}

		public float Height
		{
			get { return Rect.height; }
			set { _rect.height = value; }
		}

		public Rect Rect
		{
			get { return _rect; }
			private set { _rect = value; }
		}

		public bool Visible { get; set; }

		/// <summary>
		/// Is this Control having focus?
		/// </summary>
		public virtual bool HasFocus { get; set; }

		/// <summary>
		/// Render this control
		/// </summary>
		public void Render()
		{
			if (Visible)
			{
				// The name must be set right before DoRender so it attaches to the GUI control
				// drawn there. FocusControl then finds that control by the same per-instance GUID.
				GUI.SetNextControlName(_guid);
				DoRender();
				if (HasFocus)
				{
					// Focus is requested again on every render while HasFocus stays set.
					GUI.FocusControl(_guid);
				}
			}
		}

		/// <summary>
		/// Layout this control
		/// </summary>
		public virtual void Layout()
		{
			// Default nothing
		}


		/// <summary>
		/// Give this control focus
		/// </summary>
		public virtual void OnFocus()
		{
			HasFocus = true;
		}

		public virtual void OnUnfocus()
		{
			HasFocus = false;
		}

		/// <summary>
		/// Arrow handlers return false by default; subclasses override the ones they handle.
		/// </summary>
		public virtual bool OnUp()
		{
			return false;
		}

		public virtual bool OnDown()
		{
			return false;
		}

		public virtual bool OnLeft()
		{
			return false;
		}

		public virtual bool OnRight()
		{
			return false;
		}

		public virtual void OnEnter()
		{
		}
	}
}
