using UnityEngine;

public class BackgroundScript : MonoBehaviour
{
    public float ParallaxFactor = 0.5f; // lower factor => background moves slower => appears further away

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Camera.main is null when no active camera is tagged MainCamera, so the position is only
	    // updated when there is one.
	    if (Camera.main != null)
	    {
            Vector3 newPos = transform.position;
            Vector3 camPos = Camera.main.transform.position;
            // Example: camera at x=10 with factor 0.5 puts the background at x=5, so it lags half
            // the camera's motion.
            newPos.x = camPos.x * ParallaxFactor;
            newPos.y = camPos.y * ParallaxFactor;
            transform.position = newPos;
	    }
	}
}
