/*
 * Groups child controls and draws them inside a GUI group at this control's Rect, so children use
 * coordinates relative to its top-left corner. Layout runs in a fixed order: each child lays
 * itself out, then DoLayout lets a subclass position them, then UpdateRect sizes the container
 * from their final positions. The container disposes any child it removes, and Dispose disposes
 * all of them and drops the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameFramework.debug;

namespace GameFramework.UI
{
	public class Container : BaseControl
	{
		private List<BaseControl> _controls = new List<BaseControl> () ;
		
		public Container(float x, float y) : base (x, y, 0, 0)
		{
		}
		
		protected List<BaseControl> Controls {
			get {return _controls;}
			private set {_controls = value;}
		}
		
		public override void Dispose ()
		{
			RemoveAll();
			Controls = null;
			base.Dispose ();
		}

		protected override void DoRender ()
		{
			GUI.BeginGroup(Rect);
			Controls.ForEach(c => c.Render());
			GUI.EndGroup();
		}
		
		public void Add(params BaseControl[] controls)
		{
			foreach (var c in controls)
				Add (c);
		}
		
		public virtual void Add(BaseControl control)
		{
			Controls.Add(control);
		}
		
		public virtual void Remove(BaseControl control)
		{
			Controls.Remove(control);
			control.Dispose();
		}
		
		public void RemoveAll()
		{
			Controls.ForEach(c => c.Dispose());
			Controls.Clear();
		}
		
		public sealed override void Layout ()
		{
			// Children size themselves first so that DoLayout can place them by their measured
			// width and height.
			Controls.ForEach(c => c.Layout());
			DoLayout();
			UpdateRect();
		}
		
		protected virtual void DoLayout()
		{
		}
		
		protected virtual void UpdateRect()
		{
			// DoRender draws the children relative to this container, so X and Y stay and the size
			// reaches their far edges. Example: children at (10,5) sized 20x10 and at (40,0) sized
			// 10x30 give Width=50, Height=30.
			if (Controls.Count > 0)
			{
				Vector2 max = new Vector2(-Mathf.Infinity, -Mathf.Infinity);
				
				foreach (IControl c in Controls)
				{
					max.x = Mathf.Max(max.x, c.X + c.Width);
					max.y = Mathf.Max(max.y, c.Y + c.Height);
				}
				
				Width = max.x;
				Height = max.y;
			}
			else
			{
				Width = 0;
				Height = 0;
			}
		}
	}
}
