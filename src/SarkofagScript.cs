/*
 * Opens once, when the player's flashlight cone covers this object's position. It then plays every
 * particle system among the parent's children, starts the Run animation and plays the parent's
 * audio. OnAnimationSpawnZombie places ZombiePrefab at this x and y while keeping the prefab's own
 * z.
 */
using UnityEngine;

public class SarkofagScript : MonoBehaviour
{
	public GameObject ZombiePrefab;

	private bool m_IsOpen;

	private PlayerController m_PlayerController;

	// Use this for initialization
	void Start ()
	{
		m_PlayerController = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!m_IsOpen)
		{
			if (m_PlayerController.IsInLight(transform.position))
			{
				m_IsOpen = true;
				Transform stuff = transform.parent;
				foreach (Transform tr in stuff)
				{
					ParticleSystem ps = tr.GetComponent<ParticleSystem>();
					if (ps != null)
					{
						ps.Play();
					}
				}

				GetComponent<Animator>().SetBool("Run", true);
				stuff.GetComponent<AudioSource>().Play();
			}
		}
	}

	void OnAnimationSpawnZombie()
	{
		Vector3 pos = new Vector3(transform.position.x, transform.position.y, ZombiePrefab.transform.position.z);
		Instantiate(ZombiePrefab, pos, Quaternion.identity);
	}
}
