/*
 * Draws labels as white text over a one-pixel black drop shadow.
 */
using UnityEngine;
 
 namespace Priralin
{
    public class DebugGUI
    {
		/// <summary>
		/// The black copy sits one pixel down and right, and the white label on top leaves
		/// GUI.color white.
		/// </summary>
		public static void Label(Rect r, string s)
		{
			Rect r2 = new Rect(r);
			r2.x = r.x + 1;
			r2.y = r.y + 1;
			
			GUI.color = Color.black;
			GUI.Label(r2, s);
			
			GUI.color = Color.white;
			GUI.Label(r, s);
		}
    }
}
