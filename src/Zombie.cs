/*
 * Pushes a zombie horizontally toward the player each physics step, or away from the player while
 * it sits in the flashlight cone, and stops once the player is dead. After each turn it keeps the
 * new direction for DirChangeInterval seconds before deciding again. Update plays random sounds
 * and blinks the red eye at randomized times.
 */
using UnityEngine;

public class Zombie : MonoBehaviour
{
	public float MoveForce = 10.0f;
	public float DirChangeInterval = 0.5f;

	public Transform[] SubObjects;

	public float SoundInterval = 5.0f;
	public float SoundIntervalVar = 2.0f;

	public AudioClip[] AudioClips;

	public float BlinkInterval = 2.0f;
	public float BlinkIntervalVar = 1.0f;
	public float BlinkDuration = 0.2f;

	private PlayerController m_PlayerController;
	private bool m_IsFacingRight = true;
	private float m_LastDirChangeTime;
	private float m_NextSoundTime;
	private Transform m_RedEyeXform;
	private float m_NextBlinkTime;
	private float m_LastBlinkTime;

	// Use this for initialization
	void Start ()
	{
		m_PlayerController = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		// ZombieSprite must exist as a child. Only red_eye may be missing, which the null checks
		// in Update allow for.
		m_RedEyeXform = transform.FindChild("ZombieSprite").FindChild("red_eye");
		CalcNextSoundTime();
		CalcNextBlinkTime();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// generate sound
		if (Time.time >= m_NextSoundTime && AudioClips.Length > 0)
		{
			AudioSource source = GetComponent<AudioSource>();
			int i = Globals.GlobalRandom.Next(AudioClips.Length);
			source.PlayOneShot(AudioClips[i]);
			CalcNextSoundTime();
		}

		// eye blink
		if (Time.time >= m_NextBlinkTime && m_RedEyeXform)
		{
			// hide
			m_RedEyeXform.gameObject.SetActive(false);
			m_LastBlinkTime = Time.time;
			CalcNextBlinkTime();
		}
		// The eye reappears BlinkDuration after it was hidden, which is 0.2 s by default.
		if (m_RedEyeXform && !m_RedEyeXform.gameObject.activeSelf && Time.time >= m_LastBlinkTime + BlinkDuration)
		{
			// show
			m_RedEyeXform.gameObject.SetActive(true);
		}
	}

	void FixedUpdate()
	{
		if (!m_PlayerController.IsDead)
		{
			float dir;
			// For DirChangeInterval seconds after a turn, the current facing is kept, so a zombie
			// that has just turned away from the light does not turn straight back.
			if (Time.time - m_LastDirChangeTime < DirChangeInterval)
			{
				// this sucks..
				dir = !m_IsFacingRight ? -1.0f : 1.0f;
			}
			else
			{
				Vector3 playerPos = m_PlayerController.transform.position;
				// Mathf.Sign returns 1 for zero, so a zombie level with the player heads right.
				dir = Mathf.Sign(playerPos.x - transform.position.x);

				bool isInLight = m_PlayerController.IsInLight(new Vector2(transform.position.x, transform.position.y));
				if (isInLight)
				{
					// go in opposite direction
					dir = -dir;
				}
			}

			
			Vector2 force = Vector2.zero;
			if (dir != 0)
			{
				force.x = dir * MoveForce;
				
				SetIsFacingRight(dir > 0);
			}

			if (force != Vector2.zero)
			{
				rigidbody2D.AddForce(force);
			}
		}
	}

	private void CalcNextSoundTime()
	{
		// The result is uniform between SoundInterval minus SoundIntervalVar and SoundInterval
		// plus SoundIntervalVar. With the defaults, that is 3 to 7 seconds from now.
		m_NextSoundTime = Time.time + SoundInterval + Random.value * SoundIntervalVar * 2 - SoundIntervalVar;
	}

	private void CalcNextBlinkTime()
	{
		// With the defaults, the next blink falls 1 to 3 seconds from now.
		m_NextBlinkTime = Time.time + BlinkInterval + Random.value * BlinkIntervalVar * 2 - BlinkIntervalVar;
	}

	private void SetIsFacingRight(bool isFacingRight)
	{
		if (isFacingRight != m_IsFacingRight)
		{
			m_IsFacingRight = isFacingRight;
			// This timestamp starts the hold period that FixedUpdate checks before choosing a new
			// direction.
			m_LastDirChangeTime = Time.time;

			// flip children objects
			foreach (Transform subObj in SubObjects)
			{
				Vector3 pos = subObj.localPosition;
				pos.x = -pos.x;
				subObj.localPosition = pos;
				
				Vector3 scale = subObj.localScale;
				scale.x = -scale.x;
				subObj.localScale = scale;
			}
		}
	}
}
