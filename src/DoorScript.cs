using UnityEngine;

public class DoorScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

		
	}

	/// <summary>
	/// Only a true argument releases the door; false leaves it kinematic and in place.
	/// </summary>
	public void Run(bool down)
	{
		if (down)
		{
			// Start falling down
			rigidbody2D.isKinematic = false;
		}
	}
}
