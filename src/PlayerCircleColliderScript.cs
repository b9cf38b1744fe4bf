/*
 * Passes this child collider's trigger and collision events to the PlayerController that Start
 * finds on the parent, so hits on this collider count as hits on the player.
 */
using UnityEngine;

public class PlayerCircleColliderScript : MonoBehaviour
{
	private PlayerController m_PlayerController;

	// Use this for initialization
	void Start ()
	{
		m_PlayerController = transform.parent.GetComponent<PlayerController>();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		m_PlayerController.OnTriggerEnter2D(other);
	}

	void OnTriggerStay2D(Collider2D other)
	{
		m_PlayerController.OnTriggerStay2D(other);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		m_PlayerController.OnCollisionEnter2D(collision);
	}
}
