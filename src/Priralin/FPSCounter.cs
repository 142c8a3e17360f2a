/*
 * Shows a smoothed frame rate on screen, and toggles that display through the stored preference
 * that DebugUtils reads.
 */
using UnityEngine;

namespace Priralin
{
	public class FPSCounter 
	{
		static FPSCounter()
		{
		}

	    public static void DrawFPS()
	    {
	        // Each call moves the average 5% toward the latest frame time: 0.02 followed by a 0.04
	        // frame gives 0.021, about 47.6 fps.
	        averageDelta += (Time.deltaTime - averageDelta) * 0.05f;
	        float fps = 1 / averageDelta;
	        DebugGUI.Label(new Rect(10, 10, 100, 30), "" + fps);
	    }


	    public static void DebugMenuOption(out string buttonText, bool pressed)
	    {
	        int i = PlayerPrefs.GetInt("Priralin.FPSCounter", 0);
	
	        if (pressed)
	        {
	            i = i != 0 ? 0 : 1;
	            PlayerPrefs.SetInt("Priralin.FPSCounter", i);
	        }
	
	        if (i == 1)
	            buttonText = "FPS ON";
	        else
	            buttonText = "FPS OFF";
	    }
		
		private static float averageDelta = 0;
	}
}
