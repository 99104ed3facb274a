/*
 * Scrolls over one control's Rect and keeps the scroll offset in position between frames; Control
 * must be set before Layout or Render, which use it directly.
 */
using UnityEngine;
using GameFramework.debug;

namespace GameFramework.UI
{
	public class ScrollView : BaseControl
	{
		private Vector2 position;
		
		public ScrollView (float x, float y, float width, float height) : base (x, y, width, height)
		{
		}
		
		public IControl Control {
			get;set;
		}

		public override void Layout ()
		{
			Control.Layout();
		}

		protected override void DoRender ()
		{
			position = GUI.BeginScrollView(Rect, position, Control.Rect);
			Control.Render();
			GUI.EndScrollView(true);
		}
	}
}
