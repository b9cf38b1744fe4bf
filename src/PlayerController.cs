/*
 * Drives the player from input. Update latches button presses, feeds the animator, tracks falls,
 * plays footsteps and shows game over, while FixedUpdate turns input into forces, toggles the
 * flashlight, handles crouching and raycasts for ground. OnTriggerStay2D sets ladder contact, and
 * child colliders also call it; the end of each FixedUpdate clears it, so it holds only while a
 * ladder trigger keeps reporting. Touching an enemy, spikes or a spear kills the player, as does a
 * long fall, and death starts a delayed game-over screen. Other scripts call IsInLight to test
 * whether a point is in the flashlight cone.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Start reads this collider's center and size to place the ground rays, so the component must be
/// present.
/// </summary>
[RequireComponent (typeof (BoxCollider2D))]
public class PlayerController : MonoBehaviour
{
	#region Public Vars

	public float MoveForce = 10.0f;
	public float LadderForce = 6.0f;
	public float JumpForce = 20.0f;
	public float NormalDrag = 2.0f;
	public float LadderDrag = 4.0f;

	public LayerMask CollisionMask;
	public Transform[] SubObjects;

	public GameObject Lighting;
	public bool LightingEnabled = true;
	public float LightHalfAngle = 20.0f;
	public float LightRange = 3.0f;
	public Collider2D UpperCollider;
	
	public float LethalFallDistance = 3.0f;

	public bool IsDebugMode;

	// Offset of lighting when crouching (just to move it down a little)
	public float LightingMoveYOnCrouch = 0.02f;

	public GameObject GameOverObj;
	public float GameOverShowDelay = 1.0f;

	public AudioClip[] FootstepAudioClips;
	public float FootstepInterval = 0.5f; // i.e. interval between footstep sounds

	public AudioClip HeroDieAudioClip;

	/// <summary>
	/// Fire1 flips this flag. While it is true, ladders can't be climbed, and IsInLight can return
	/// true only while it is set.
	/// </summary>
	public bool m_FlashlightEnabled = true;

	#endregion

	#region Private Vars

	// Set by Start() method from BoxCollider2D component
	private Vector2 m_BoxColliderCenter;
	private Vector2 m_BoxColliderSize;

	private Rigidbody2D m_MyRigidBody;
	private Animator m_Animator;
	
	/// <summary>
	/// Horizontal input kept from the last step in which the player could steer (alive, not
	/// crouching, and on ground or a ladder). In mid-air it keeps pushing at half force.
	/// </summary>
	private float m_LastEffectiveHorzAxis = 0.0f;
	/// <summary>
	/// Both values are computed once in Start, so IsInLight needs no trig or square roots. Changing
	/// LightHalfAngle or LightRange later has no effect.
	/// </summary>
	private float m_LightHalfAngleCos;
	private float m_LightRangeSq;

	/// <summary>
	/// Sentinel far below any playable height. It is compared by exact equality, so m_FallStartY
	/// must only ever hold this constant or a real position.
	/// </summary>
	private const float FALL_START_Y_NOT_FALLING = -10000000.0f;
	private float m_FallStartY = FALL_START_Y_NOT_FALLING; // set to FALL_START_Y_NOT_FALLING when not in freefall (falling)

	private bool m_IsFacingRight = true;
	private bool m_IsOnLadder;
	private bool m_IsOnGround;
	/// <summary>
	/// Presses seen in Update are latched here and used up in FixedUpdate, because GetButtonDown is
	/// true for only one frame and FixedUpdate may not run in that frame.
	/// </summary>
	private bool m_WasJumpPressed;
	private bool m_WasFire1Pressed;
	private bool m_IsDead;
	private bool m_IsCrouch;

	private int m_LadderLayer; // LayerMask for "ladder" object (indicates possibility to climb a ladder when being on that layer)

	private float m_GameOverShowTime = float.NaN; // If not NaN then game over screen should be shown after this time.

	private string m_DebugString;

	private float m_LastFootstepTime;

	#endregion

	#region Public Properties

	public bool IsFacingRight { get { return m_IsFacingRight; } }
	public float LightHalfAngleCos { get { return m_LightHalfAngleCos; } }
	public float LightRangeSq { get { return m_LightRangeSq; } }
	public bool IsDead { get { return m_IsDead; } }

	#endregion

	#region Unity Methods

	// Use this for initialization
	void Start ()
	{
		BoxCollider2D collider = GetComponent<BoxCollider2D>();
		m_BoxColliderCenter = collider.center;
		m_BoxColliderSize = collider.size;

		m_LadderLayer = LayerMask.NameToLayer("Ladder");

		m_MyRigidBody = GetComponent<Rigidbody2D>();

		// The animator is optional, and every use of it checks for null.
		Transform child = transform.FindChild("PlayerSprite");
		if (child)
		{
			m_Animator = child.gameObject.GetComponent<Animator>();
		}

		if (Lighting)
		{
			Lighting.SetActive(LightingEnabled);
		}
		
		// With the defaults, 20 degrees gives a cosine of about 0.94, and a range of 3 gives 9.
		m_LightHalfAngleCos = Mathf.Cos(LightHalfAngle * Mathf.Deg2Rad);
		m_LightRangeSq = LightRange * LightRange;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Jump is latched only while alive, but Fire1 is latched even after death.
		if (!m_IsDead && Input.GetButtonDown("Jump"))
		{
			m_WasJumpPressed = true;
		}
		if (Input.GetButtonDown("Fire1"))
		{
			m_WasFire1Pressed = true;
		}

		if (m_Animator)
		{
			m_Animator.SetFloat("HorzSpeed", Mathf.Abs(m_MyRigidBody.velocity.x));
			m_Animator.SetFloat("VertSpeed", Mathf.Abs(m_MyRigidBody.velocity.y));
			m_Animator.SetBool("IsOnGround", m_IsOnGround);
			m_Animator.SetBool("IsOnLadder", m_IsOnLadder);
		}

		// falling damage
		if (m_IsOnGround && m_FallStartY != FALL_START_Y_NOT_FALLING)
		{
			// just touched ground after falling
			Globals.Get().CreateSmoke(transform.position);
			
			// The drop is measured from where downward motion began. With LethalFallDistance 3, a
			// fall from y 5 to y 1.5 is 3.5 and kills.
			if (m_FallStartY - transform.position.y > LethalFallDistance)
			{
				Die();
			}
		}
		
		// Rising after a jump leaves the start unset. It is recorded on the first frame with
		// downward velocity, so a jump is measured from its apex.
		if (m_IsOnGround || m_IsOnLadder)
		{
			m_FallStartY = FALL_START_Y_NOT_FALLING;
		}
		else if (m_FallStartY == FALL_START_Y_NOT_FALLING)
		{
			// no longer flying
			if (m_MyRigidBody.velocity.y < 0)
			{
				// falling down..
				m_FallStartY = transform.position.y;
			}
		}

		UpdateFootsteps();

		// Die sets this time. Once it has passed, GameOverObj is set active again on every frame.
		if (!float.IsNaN(m_GameOverShowTime) && Time.time >= m_GameOverShowTime)
		{
			// Show Game Over object
			if (GameOverObj != null)
			{
				GameOverObj.SetActive(true);
			}
		}

		if (m_IsDead && Input.GetButtonDown("Fire1"))
		{
			// restart level on "fire" press
			Globals.StartGame();
		}
	}

	void OnGUI()
	{
		if (IsDebugMode)
		{
			PrintDebug();
		}
	}

	void FixedUpdate()
	{
		// Crouching needs both ground contact and downward input.
		bool isCrouchAchieved = false;

		float vertAxis = Input.GetAxisRaw("Vertical");

		if (m_IsOnGround && vertAxis < 0)
		{
			// crouch achieved
			isCrouchAchieved = true;
		}
		
		Vector2 force = Vector2.zero;

		// On a ladder, gravity is off and drag is higher, so the player hangs still and only the
		// ladder forces move him.
		m_MyRigidBody.gravityScale = !m_IsOnLadder ? 1.0f : 0.0f;
		m_MyRigidBody.drag = !m_IsOnLadder ? NormalDrag : LadderDrag;
		
		// Example: running right on the ground stores 1 and pushes with MoveForce 10. After
		// stepping off a ledge, that stored 1 still applies but is halved to 5, so the player
		// keeps drifting the same way.
		bool isEffectiveHorzAxis = !m_IsDead && !isCrouchAchieved && (m_IsOnGround || m_IsOnLadder);
		if (isEffectiveHorzAxis)
		{
			m_LastEffectiveHorzAxis = Input.GetAxisRaw("Horizontal");
		}
		if (m_LastEffectiveHorzAxis != 0.0f)
		{
			force.x = m_LastEffectiveHorzAxis * (!m_IsOnLadder ? MoveForce : LadderForce);
			
			// reduce force if horz axis is not effective (e.g. player is not standing on the ground or ladder)
			if (!isEffectiveHorzAxis)
			{
				force.x *= 0.5f;
			}
			
			SetIsFacingRight(m_LastEffectiveHorzAxis > 0.0f);
		}
		
		// A jump pressed in the air is thrown away here, not kept for landing.
		if (m_WasJumpPressed)
		{
			if (m_IsOnGround)
			{
				force.y += JumpForce;
			}
			m_WasJumpPressed = false;
		}
		if (m_IsOnLadder && vertAxis != 0)
		{
			force.y += vertAxis * LadderForce;
		}
		
		// The flag flips even when Lighting is missing or disabled. Flashlight and mask_01 follow
		// the flag, while mask_02 takes the opposite state.
		if (m_WasFire1Pressed)
		{
			m_FlashlightEnabled = !m_FlashlightEnabled;
			print ("FlashlightEnabled=" + m_FlashlightEnabled);
			if (LightingEnabled && Lighting)
			{
				Transform child = Lighting.transform.FindChild("Flashlight");
				if (child)
				{
					child.gameObject.SetActive(m_FlashlightEnabled);
				}
				child = Lighting.transform.FindChild("mask_01");
				if (child)
				{
					child.gameObject.SetActive(m_FlashlightEnabled);
				}
				child = Lighting.transform.FindChild("mask_02");
				if (child)
				{
					child.gameObject.SetActive(!m_FlashlightEnabled);
				}
			}
			
			m_WasFire1Pressed = false;
		}
		
		if (force != Vector2.zero)
		{
			rigidbody2D.AddForce(force);
		}
		
		// update crouch stuff
		if (isCrouchAchieved != m_IsCrouch)
		{
			// The change is applied only when the crouch state switches, so the light moves down
			// by LightingMoveYOnCrouch once on crouching and back up once on standing.
			m_IsCrouch = isCrouchAchieved;
			if (m_Animator)
			{
				m_Animator.SetBool("IsCrouch", isCrouchAchieved);
			}
			if (Lighting)
			{
				Vector3 lightPos = Lighting.transform.position;
				lightPos.y += LightingMoveYOnCrouch * (isCrouchAchieved ? -1.0f : 1.0f);
				Lighting.transform.position = lightPos;
			}
			if (UpperCollider != null)
			{
				UpperCollider.gameObject.SetActive(!isCrouchAchieved);
			}
		}

		DetectCollisions();

		// DetectCollisions has already read this step's ladder flag. Unity runs trigger-stay
		// callbacks after FixedUpdate, so the flag is set again for the next step as long as
		// contact continues.
		m_IsOnLadder = false;
	}
	#endregion

	#region Functions Expected To Be Called By Child Objects

	public void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
		{
			Die();
		}
	}
	
	public void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Kolce") || other.gameObject.layer == LayerMask.NameToLayer("Spear"))
		{
			Die();
		}
	}

	/// <summary>
	/// Runs on every physics step while touching. A ladder counts only while the player is alive
	/// and the flashlight is off.
	/// </summary>
	public void OnTriggerStay2D(Collider2D other)
	{
		// climb the ladder
		if (!m_IsDead && !m_FlashlightEnabled && other.gameObject.layer == m_LadderLayer)
		{
			m_IsOnLadder = true;
		}
	}

	#endregion

	#region Other Functions

	/// <summary>
	/// A point is lit when it is closer than LightRange and within LightHalfAngle of the facing
	/// direction. Facing right with the defaults, an offset of (2, 0.5) gives a dot of about 0.97
	/// &gt; 0.94 and a squared distance of 4.25 &lt; 9, so it is lit. The player's own position
	/// normalizes to zero, giving a dot of 0, so it is not lit.
	/// </summary>
	public bool IsInLight(Vector2 pos)
	{
		if (m_IsDead)
		{
			return false;
		}

		if (!m_FlashlightEnabled)
		{
			return false;
		}
		
		Vector2 posDiff = pos - new Vector2(transform.position.x, transform.position.y);
		Vector2 posDiffNormalized = posDiff.normalized;
		Vector2 facingDir = IsFacingRight ? new Vector2(1, 0) : new Vector2(-1, 0);

		bool isAngleSatisfied = Vector2.Dot(posDiffNormalized, facingDir) > LightHalfAngleCos;
		if (isAngleSatisfied)
		{
			bool isRangeSatisfied = posDiff.sqrMagnitude < LightRangeSq;
			if (isRangeSatisfied)
			{
				// both angle & range satisfied
				return true;
			}
		}

		return false;
	}
	public bool IsInLight(Vector3 pos)
	{
		return IsInLight(new Vector2(pos.x, pos.y));
	}
	
	private void UpdateFootsteps()
	{
		// When the player stops, the time resets to 0, so the first step after moving again plays
		// at once, provided the game has run longer than FootstepInterval.
		bool areFootstepsRunning = Mathf.Abs(m_MyRigidBody.velocity.x) > 0.1f && m_IsOnGround;
		if (areFootstepsRunning)
		{
			if (Time.time - m_LastFootstepTime > FootstepInterval)
			{
				// play sound
				if (FootstepAudioClips.Length > 0)
				{
					int i = Globals.GlobalRandom.Next(FootstepAudioClips.Length);
					AudioClip footstep = FootstepAudioClips[i];
					AudioSource.PlayClipAtPoint(footstep, transform.position, 1.0f);
				}

				m_LastFootstepTime = Time.time;
			}
		}
		else
		{
			m_LastFootstepTime = 0;
		}
	}

	/// <summary>
	/// Mirrors each sub object by negating its local x position and x scale, so child offsets swap
	/// to the other side.
	/// </summary>
	private void SetIsFacingRight(bool isFacingRight)
	{
		if (isFacingRight != m_IsFacingRight)
		{
			m_IsFacingRight = isFacingRight;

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

			if (m_Animator)
			{
				m_Animator.SetInteger("Direction", isFacingRight ? 1 : -1);
			}
		}
	}

	private void PrintDebug()
	{
		StringBuilder sb = new StringBuilder();
		if (m_IsFacingRight)
		{
			sb.Append("Facing:Right ");
		}
		else
		{
			sb.Append("Facing:Left ");
		}
		if (m_IsOnLadder)
		{
			sb.Append("IsOnLadder ");
		}
		if (m_IsOnGround)
		{
			sb.Append("IsOnGround ");
		}
		if (!string.IsNullOrEmpty(m_DebugString))
		{
			sb.Append("\n");
			sb.Append(m_DebugString);
		}
		// The very large rect keeps the label from being clipped, however long the text gets.
		GUI.Label(new Rect(8, 8, 1000000, 1000000), sb.ToString());
	}

	private void DetectCollisions()
	{
		m_IsOnGround = false;

		// No ground check is made while on a ladder, so m_IsOnGround stays false there.
		if (!m_IsOnLadder)
		{

		// check if player touches ground

		// number of checks, left-center-right
		for (int i = 0; i < 3; ++i)
		{
			// (0,0) - center, (-0.5, 0.5) - top left, (0.5, -0.5) - bottom right
			Vector2 xPos = new Vector2(
				transform.position.x + m_BoxColliderCenter.x - (m_BoxColliderSize.x / 2) + (m_BoxColliderSize.x * 0.5f * i),
				transform.position.y + m_BoxColliderCenter.y - (m_BoxColliderSize.y / 2));

			// Rays start at the bottom-left, bottom-center and bottom-right of the box; i = 0, 1,
			// 2 adds nothing, half the width and the full width. For width 0.4 centered at x 0,
			// they start at x -0.2, 0 and 0.2, and each casts 0.1 downward against CollisionMask.
			float distance = 0.1f;

			if (IsDebugMode)
			{
				Debug.DrawLine(new Vector3(xPos.x, xPos.y, 0),
				               new Vector3(xPos.x, xPos.y - distance, 0),
				               Color.white);
			}
			RaycastHit2D hit = Physics2D.Raycast(xPos, new Vector2(0, -1), distance, CollisionMask);
			if (hit.transform != null)
			{
				if (Mathf.Abs(xPos.y - hit.point.y) <= distance)
				{
					m_IsOnGround = true;
					break;
				}
			}
		}

		}
	}

	/// <summary>
	/// A second call does nothing. The first call records the game-over time as now plus
	/// GameOverShowDelay and switches the music.
	/// </summary>
	private void Die()
	{
		if (m_IsDead)
		{
			return;
		}

		print ("Die");
		
		if (m_Animator)
		{
			m_Animator.SetBool("IsDead", true);
		}
		
		m_IsDead = true;

		m_GameOverShowTime = Time.time + GameOverShowDelay;

		Globals.Get().ChangeMusic(true);

		if (HeroDieAudioClip != null)
		{
			AudioSource.PlayClipAtPoint(HeroDieAudioClip, transform.position);
		}
	}

	#endregion
}
