/*
 * Draws text at a size measured from the skin's label style when Layout runs, replacing any width
 * and height given at construction.
 */
using UnityEngine;

namespace GameFramework.UI
{
	public class Label : BaseControl
	{
		private GUIContent _content;
		
		public Label() : this (0, 0, 0, 0, string.Empty)
		{
		}
		
		public Label (string text) : this (0, 0, 0, 0, text)
		{
		}

		public Label (float x, float y, float width, float height) : this (x, y, width, height, string.Empty)
		{
		}

		public Label (float x, float y, float width, float height, string text) : base (x, y, width, height)
		{
			// The content must exist before Text is assigned, because the Text setter writes into
			// it.
			_content = new GUIContent();
			Text = text;
		}
		
		public string Text {
			get {return _content.text;}
			set {_content.text = value;}
		}
		
		public override void Layout ()
		{
			Vector2 size = GUI.skin.label.CalcSize(_content);
			Width = size.x;
			Height = size.y;
		}

		protected override void DoRender ()
		{
			GUI.Label(Rect, _content);
		}
	}
}
