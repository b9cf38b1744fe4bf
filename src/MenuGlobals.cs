/*
 * Maps a left click to a menu action according to the screen region it lands in.
 */
using UnityEngine;

public class MenuGlobals : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 mousePos = Input.mousePosition;
			mousePos.x /= Screen.width;
			mousePos.y /= Screen.height;

			// Mouse y runs up from the bottom of the screen. At 1920x1080, a click at (960, 200)
			// scales to (0.5, 0.19) and quits. Clicks above 0.66 do nothing.
			if (mousePos.x > 0.25f && mousePos.x < 0.75f)
			{
				if (mousePos.y < 0.33f)
				{
					print ("Application exit");
					Application.Quit();
				}
				else if (mousePos.y < 0.66f)
				{
					Globals.StartGame();
				}
			}
		}
	}
}
