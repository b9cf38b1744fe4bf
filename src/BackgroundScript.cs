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
	    // Camera.current can be null outside rendering callbacks, so the position is only updated
	    // when a camera is active.
	    if (Camera.current != null)
	    {
            Vector3 newPos = transform.position;
            Vector3 camPos = Camera.current.transform.position;
            // Example: camera at x=10 with factor 0.5 puts the background at x=5, so it lags half
            // the camera's motion.
            newPos.x = camPos.x * ParallaxFactor;
            newPos.y = camPos.y * ParallaxFactor;
            transform.position = newPos;
	    }
	}
}
