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
			// The children start at MarginX and MarginY, so the margins on the far sides are added.
			// For example, MarginX 5 adds 5 to Width.
			Width += MarginX;
			Height += MarginY;
		}
	}
}
