/*
 * After Run, the spear moves each physics step at Speed, opposite to the sign of its x scale, so a
 * spear with negative x scale travels right. Further Run calls are ignored.
 */
using UnityEngine;

public class SpearScript : MonoBehaviour
{
	public float Speed = 3.0f;

	private bool m_IsRun;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void FixedUpdate()
	{
		if (m_IsRun)
		{
			Vector3 pos = transform.position;
			pos.x += Speed * -Mathf.Sign(transform.localScale.x) * Time.fixedDeltaTime;
			transform.position = pos;
		}
	}

	public void Run()
	{
		if (m_IsRun)
		{
			return;
		}
		m_IsRun = true;
		GetComponent<AudioSource>().Play();
	}

	public void OnTriggerEnter2D(Collider2D collider)
	{
	}
}
