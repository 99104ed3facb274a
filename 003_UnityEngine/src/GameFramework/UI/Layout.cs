using UnityEngine;
using GameFramework.debug;

namespace GameFramework.UI
{
	public class Layout : Container
	{
		public Layout (float x, float y) : base (x, y)
		{
		}

		public float Gap {get;set;}
		
		public float MarginX {get;set;}
		
		public float MarginY {get;set;}

		protected override void UpdateRect ()
		{
			base.UpdateRect ();
			// Adds the margins on every side. For example, MarginX 5 adds 10 to Width.
			X -= MarginX;
			Y -= MarginY;
			Width += MarginX * 2;
			Height += MarginY * 2;
		}
	}
}
