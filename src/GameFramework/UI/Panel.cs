/*
 * Draws a box at its Rect with Title as its caption and keeps no children of its own.
 */
using UnityEngine;
using GameFramework.debug;

namespace GameFramework.UI
{
	public class Panel : BaseControl
	{
		private string _title = string.Empty;
		
		public Panel(float x, float y, float width, float height, string title) : base(x, y, width, height)
		{
			Title = title;
		}
		
		public string Title {
			get {return _title;}
			set {_title = value;}
		}

		protected override void DoRender ()
		{
			GUI.Box(Rect, Title);
		}
	}
}
