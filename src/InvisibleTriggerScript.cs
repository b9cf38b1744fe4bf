/*
 * Turns the target objects on through Globals when a collider tagged PlayerCollider enters this
 * trigger, and off again when it leaves unless IsSticky is set. m_IsPressed stops repeated enters
 * from firing again, and it lets an exit act only after an enter has pressed the trigger.
 */
using UnityEngine;

public class InvisibleTriggerScript : MonoBehaviour
{
	public bool IsSticky;
	public GameObject[] TargetObjects;

	private bool m_IsPressed;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (m_IsPressed)
		{
			return;
		}

		if (IsValidCollider(collider))
		{
			print ("InvisibleTrigger enabled, frame:" + Time.frameCount);

			m_IsPressed = true;
			foreach (GameObject target in TargetObjects)
			{
				if (target != null)
				{
					Globals.Get().EnableObject(target, true, Globals.Activator.Player);
				}
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D collider)
	{
		if (m_IsPressed && !IsSticky && IsValidCollider(collider))
		{
			print ("InvisibleTrigger disabled, frame:" + Time.frameCount);

			foreach (GameObject target in TargetObjects)
			{
				if (target != null)
				{
					Globals.Get().EnableObject(target, false, Globals.Activator.Player);
				}
			}
			
			m_IsPressed = false;
		}
	}

	private bool IsValidCollider(Collider2D collider)
	{
		// Only the tag is checked, so any object tagged PlayerCollider counts, whatever its layer
		// or parent.
		return collider.gameObject.tag == "PlayerCollider";
	}
}
