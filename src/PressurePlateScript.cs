/*
 * A plate that sinks by MOVE_DISTANCE and turns on its targets through Globals when the player or
 * an enemy enters its trigger. When the last one leaves, it rises and turns them off, unless
 * IsSticky is set. m_ActivatorCount tracks how many activators are inside, and a random clip plays
 * on each move.
 */
using UnityEngine;

public class PressurePlateScript : MonoBehaviour
{
	private const float MOVE_DISTANCE = 0.02f;

	public bool IsSticky;
	public GameObject[] TargetObjects;

	public AudioClip[] AudioClips;

	private bool m_IsPressed;
	private int m_ActivatorCount; // activators standing on the plate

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
		Globals.Activator activator = GetActivator(collider);
		if (activator != Globals.Activator.None)
		{
			// Arrivals are counted even after the plate is pressed, so later arrivals keep it down
			// until every activator has left.
			m_ActivatorCount++;
		}
		if (m_IsPressed)
		{
			return;
		}

		if (activator != Globals.Activator.None)
		{
			print ("PressurePlate Down, frame:" + Time.frameCount);

			m_IsPressed = true;
			MoveY(-MOVE_DISTANCE);
			PlaySound();

			foreach (GameObject target in TargetObjects)
			{
				if (target != null)
				{
					Globals.Get().EnableObject(target, true, activator);
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		// The plate rises when the last activator steps off; the release uses that collider's
		// activator, which may differ from the one that pressed it.
		if (m_IsPressed && !IsSticky)
		{
			Globals.Activator activator = GetActivator(collider);
			// Example: the player and an enemy enter, giving a count of 2. The player leaves and
			// the count drops to 1, so the plate stays down. The enemy leaves, the count reaches
			// 0, and the plate rises.
			if (activator != Globals.Activator.None && --m_ActivatorCount == 0)
			{
				print ("PressurePlate Up, frame:" + Time.frameCount);

				foreach (GameObject target in TargetObjects)
				{
					if (target != null)
					{
						Globals.Get().EnableObject(target, false, activator);
					}
				}

				PlaySound();
				MoveY(MOVE_DISTANCE);
				m_IsPressed = false;
			}
		}
	}

	private void PlaySound()
	{
		if (AudioClips.Length == 0)
		{
			return;
		}
		int index = Globals.GlobalRandom.Next(AudioClips.Length);
		// Requires an AudioSource on this object.
		GetComponent<AudioSource>().PlayOneShot(AudioClips[index]);
	}

	private Globals.Activator GetActivator(Collider2D collider)
	{
		if (collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
		{
			return Globals.Activator.Enemy;
		}
		if (collider.gameObject.tag == "PlayerCollider")
		{
			return Globals.Activator.Player;
		}
		return Globals.Activator.None;
	}

	private void MoveY(float dy)
	{
		Vector3 pos = transform.localPosition;
		pos.y += dy;
		transform.localPosition = pos;
	}
}
