/*
 * Wraps a Unity immediate-mode GUI button. A mouse click during rendering, a call to Click and
 * OnEnter all raise OnClickEvent with the button itself. The event starts with a no-op handler, so
 * raising it never finds it null. Layout grows the button to fit its text plus margins but never
 * shrinks it.
 */
using System;
using UnityEngine;

namespace GameFramework.UI
{
	public class Button : BaseControl
	{
		private const int XGAP = 10;
		private const int YGAP = 5;

		// Variables
		private GUIContent _content;

		// Constructors
		public Button(float x, float y, float width, float height, String text)
			: base(x, y, width, height)
		{
			OnClickEvent = DoNothing;
			_content = new GUIContent(text);
		}

		public Button(float x, float y, float width, float height, String text, OnClick onClick)
			: this(x, y, width, height, text)
		{
			OnClickEvent += onClick;
		}

		public delegate void OnClick(Button b);

		/// <summary>
		/// the Event that is told when this button is pressed
		/// </summary>
		public event OnClick OnClickEvent;

		public String Text
		{
			get { return _content.text; }
			set { _content.text = value; }
		}

		public override void Layout()
		{
			Vector2 size = UnityEngine.GUI.skin.button.CalcSize(_content);
			// Text 40 wide gives a width of at least 60, and a width that is already 100 stays
			// 100.
			Width = Mathf.Max(XGAP * 2 + size.x, Width);
			Height = Mathf.Max(YGAP * 2 + size.y, Height);
		}

		// methods
		protected override void DoRender()
		{
			if (UnityEngine.GUI.Button(Rect, _content))
			{
				OnClickEvent(this);
			}
		}

		public void Click()
		{
			OnClickEvent(this);
		}

		public override void OnEnter()
		{
			Click();
		}

		private static void DoNothing(Button button)
		{
		}
	}
}
