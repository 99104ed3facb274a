/*
 * Places children left to right at MarginY, starting at MarginX, each Gap past the previous
 * child's right edge.
 */
using UnityEngine;
using GameFramework.debug;

namespace GameFramework.UI
{
	public class HLayout : Layout
	{
		public HLayout (float x, float y) : base (x, y)
		{
		}
		
		protected override void DoLayout ()
		{
			base.DoLayout ();
			
			float x = MarginX;
			
			foreach (IControl c in Controls)
			{
				c.X = x;
				c.Y = MarginY;
				x += c.Width + Gap;
			}
		}
	}
}
