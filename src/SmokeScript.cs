using UnityEngine;

public class SmokeScript : MonoBehaviour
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
	/// Called from an animation event so each smoke puff removes itself when it finishes.
	/// </summary>
	public void AnimationEnd()
	{
		Destroy(gameObject);
	}
}
