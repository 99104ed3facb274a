/*
 * Stacks children top to bottom from MarginY with Gap between them, and tracks one selected child
 * by index, unfocusing the old one and focusing the new one on each change. Up and Down go to the
 * selected child first, and the selection moves only when that child does not handle them.
 */
using System;
using System.Linq;
using UnityEngine;
using GameFramework.debug;

namespace GameFramework.UI
{
	public class VLayout : Layout
	{
		public VLayout (float x, float y) : base (x, y)
		{
		}
		
		protected override void DoLayout ()
		{
			base.DoLayout ();
			
			float y = MarginY;
			
			foreach (IControl c in Controls)
			{
				c.X = MarginX;
				c.Y = y;
				y += c.Height + Gap;
			}
		}
		
		public override bool OnUp()
		{
			bool success = Selected != null && Selected.OnUp();
			// At index 0, an Up the child does not handle returns false and the selection stays.
			if (!success && SelectedIndex > 0)
			{
				SelectedIndex --;
				success = true;
			}
			return success;
		}
		
		public override bool OnDown()
		{
			bool success = Selected != null && Selected.OnDown();
			if (!success && SelectedIndex < Controls.Count - 1)
			{
				SelectedIndex ++;
				success = true;
			}
			return success;
		}
		
		public override void OnEnter ()
		{
			if (Selected != null)
			{
				// Buttons are clicked directly; other navigable children receive OnEnter.
				if (Selected is Button)
					(Selected as Button).Click();
				else if (Selected is INavigatable)
					Selected.OnEnter();
			}
		}

		public override void OnFocus()
		{
			SelectedIndex = 0;
		}

		public override void OnUnfocus()
		{
			SelectedIndex = -1;
		}
		
		
		private IControl Selected
		{
			get
			{
				IControl c = null;
				if (SelectedIndex >= 0 && SelectedIndex < Controls.Count)
					c = Controls[SelectedIndex];
				return c;
			}
		}
	
		/// <summary>
		/// -1 means nothing is selected, and OnUnfocus returns to it.
		/// </summary>
		private int __selectedIndex = -1;
		private int SelectedIndex {
			get {return __selectedIndex;}
			set
			{
				if (SelectedIndex != value)
				{
					if (Selected != null)
						Selected.OnUnfocus();
					__selectedIndex = value;
					if (Selected != null)
						Selected.OnFocus();
				}
			}
		}
	}
}
