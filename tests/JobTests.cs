/*
 * Drives Host in-process with the same command lines a player types and checks the printed output
 * and the objects' state. Play points Console at a fresh StringWriter, feeds each command to
 * Host.Run and returns only what that call printed; Console stays pointed at it afterwards. Level
 * loads Level_1 and runs one frame first, so every script has had Start before the test's
 * commands. All state lives in statics of Host, Input, Application and Time, so each test reloads
 * a scene; Load does not reset Time.time or Time.frameCount.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of ../shared/jobs.md, then the branches they rest on; each drives the example's
// scenes and frame loop with the commands a player types.
public class JobTests
{
	private static string Play(params string[] commands)
	{
		var output = new StringWriter();
		Console.SetOut(output);
		foreach (string command in commands)
		{
			Host.Run(command);
		}
		return output.ToString();
	}

	private static string Level(params string[] commands)
	{
		Host.Load("Level_1");
		return Play(new[] { "frames 1" }.Concat(commands).ToArray());
	}

	private static GameObject Obj(string name) { return Host.Find(name); }
	private static Vector2 Velocity(string name) { return Obj(name).GetComponent<Rigidbody2D>().velocity; }
	private static float Y(string name) { return Obj(name).transform.position.y; }
	private static Animator PlayerAnimator() { return Obj("PlayerSprite").GetComponent<Animator>(); }
	/// <summary>
	/// Counts lines containing the part, not occurrences, so two sounds on one line would count
	/// once.
	/// </summary>
	private static int Count(string text, string part) { return text.Split('\n').Count(line => line.Contains(part)); }

	[Fact]
	public void Menu_StartsTheLevelOrQuits()
	{
		Host.Load("Menu");
		// The stub's screen is 800 by 600, so (400, 300) is its middle; (400, 100) is the click
		// that quits.
		Play("click 400 300", "frames 1");
		Assert.NotNull(Obj("Player"));
		Host.Load("Menu");
		Assert.Contains("Application exit", Play("click 400 100", "frames 1"));
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void Menu_ClicksOutsideTheButtonsDoNothing()
	{
		Host.Load("Menu");
		// Neither (100, 300) nor (400, 500) is on a button, so the menu stays and no quit is
		// asked.
		Play("click 100 300", "frames 1", "click 400 500", "frames 1");
		Assert.NotNull(Obj("Menu"));
		Assert.False(Application.quitRequested);
	}

	[Fact]
	public void LevelSetup_SetsShadowAndMainMusic()
	{
		Host.Load("Level_1");
		// The field is set before the first frame, so Start already reads 0.4.
		Assert.Contains("Start", Play("set Globals ShadowIntensity 0.4", "frames 1"));
		Assert.Equal(0.4f, Obj("Mask01").GetComponent<SpriteRenderer>().color.a);
		Assert.True(Obj("MusicMain").activeSelf);
		Assert.False(Obj("MusicGameOver").activeSelf);
	}

	[Fact]
	public void MusicDisabled_NoTrackEvenAfterDeath()
	{
		Host.Load("Level_1");
		Play("set Globals MusicEnabled false", "frames 1", "enter PlayerCollider Spikes", "frames 1");
		Assert.False(Obj("MusicMain").activeSelf);
		Assert.False(Obj("MusicGameOver").activeSelf);
	}

	[Fact]
	public void Restart_ByF5_OrFire1OnlyWhenDead()
	{
		Level();
		GameObject first = Obj("Player");
		Play("key F5", "frames 1");
		GameObject second = Obj("Player");
		Assert.NotSame(first, second);
		// Fire1 while alive does not restart; after a death it does.
		Play("frames 1", "button Fire1", "frames 1");
		Assert.Same(second, Obj("Player"));
		Play("enter PlayerCollider Spikes", "frames 1", "button Fire1", "frames 1");
		Assert.NotSame(second, Obj("Player"));
	}

	[Fact]
	public void Walk_FullForceOnGround_HalfOfTheLastAxisInAir_TurnMirrors()
	{
		Level("axis Horizontal -1", "frames 1");
		// Under the stub's AddForce, velocity gains force × 0.02 / mass 1 per call, so -0.2 is a
		// push of -10.
		Assert.Equal(-0.2f, Velocity("Player").x, 4);
		Assert.Equal(-1, Obj("PlayerSprite").transform.localScale.x);
		Assert.Equal(-0.05f, Obj("PlayerSprite").transform.localPosition.x);
		Assert.Equal(-1, PlayerAnimator().GetInteger("Direction"));
		// The axis drops to 0 only after one airborne frame, and the next frame's -0.1 is half the
		// last axis push.
		Play("move Player 0 3", "frames 1", "axis Horizontal 0");
		float before = Velocity("Player").x;
		Play("frames 1");
		Assert.Equal(-0.1f, Velocity("Player").x - before, 4);
	}

	[Fact]
	public void Jump_OnGround()
	{
		Level("button Jump", "frames 2");
		Assert.Equal(0.4f, Velocity("Player").y, 4);
	}

	[Fact]
	public void Jump_InAirIsDroppedNotStored()
	{
		// Jump is pressed while at y 3; landing afterwards must not use it.
		Level("move Player 0 3", "frames 1", "button Jump", "frames 2", "move Player 0 0.5", "frames 2");
		Assert.Equal(0, Velocity("Player").y);
	}

	[Fact]
	public void Crouch_LowersLightAndDropsUpperColliderThenBack()
	{
		Level();
		float lightY = Y("Lighting");
		Play("axis Vertical -1", "frames 1");
		Assert.True(PlayerAnimator().GetBool("IsCrouch"));
		Assert.Equal(lightY - 0.02f, Y("Lighting"), 4);
		Assert.False(Obj("UpperCollider").activeSelf);
		Play("axis Vertical 0", "frames 1");
		Assert.False(PlayerAnimator().GetBool("IsCrouch"));
		Assert.Equal(lightY, Y("Lighting"), 4);
		Assert.True(Obj("UpperCollider").activeSelf);
	}

	[Fact]
	public void Ladder_ClimbWithFlashlightOff()
	{
		// Fire1 first turns the flashlight off, which the ladder requires for climbing.
		Level("button Fire1", "frames 2", "enter PlayerCollider Ladder", "axis Vertical 1", "frames 2");
		Rigidbody2D body = Obj("Player").GetComponent<Rigidbody2D>();
		Assert.Equal(0, body.gravityScale);
		Assert.Equal(4, body.drag);
		Assert.Equal(0.12f, body.velocity.y, 4);
	}

	[Fact]
	public void Ladder_NoClimbWithFlashlightOn()
	{
		Level("enter PlayerCollider Ladder", "axis Vertical 1", "frames 2");
		Assert.Equal(1, Obj("Player").GetComponent<Rigidbody2D>().gravityScale);
		Assert.Equal(0, Velocity("Player").y);
	}

	[Fact]
	public void Flashlight_Fire1SwapsLightAndMasks()
	{
		Assert.Contains("FlashlightEnabled=False", Level("button Fire1", "frames 2"));
		Assert.False(Obj("Flashlight").activeSelf);
		Assert.False(Obj("mask_01").activeSelf);
		Assert.True(Obj("mask_02").activeSelf);
		Assert.Contains("FlashlightEnabled=True", Play("button Fire1", "frames 2"));
		Assert.True(Obj("Flashlight").activeSelf);
		Assert.False(Obj("mask_02").activeSelf);
	}

	[Fact]
	public void Fall_ShortLandingMakesMirroredSmokeAndNoDeath_AnimationEndRemovesAPuff()
	{
		// Starting at y 3 falling at 1, then landing at y 0.5; the smoke clones appear at x -0.2
		// and 0.2 with mirrored scales.
		string output = Level("move Player 0 3 0 -1", "frames 1", "move Player 0 0.5", "frames 1");
		Assert.DoesNotContain("Die", output);
		Transform[] puffs = GameObject.SceneObjects.Where(go => go.name == "Smoke(Clone)").Select(go => go.transform).ToArray();
		Assert.Equal(new[] { -0.2f, 0.2f }, puffs.Select(t => t.position.x).ToArray(), (a, b) => Math.Abs(a - b) < 1e-4);
		Assert.Equal(new[] { 0.8f, -0.8f }, puffs.Select(t => t.localScale.x));
		// The event reaches only the first Smoke(Clone) found, so one puff stays.
		Play("event Smoke(Clone) AnimationEnd");
		Assert.Single(GameObject.SceneObjects, go => go.name == "Smoke(Clone)");
	}

	[Fact]
	public void Fall_BeyondLethalDistanceKills()
	{
		// Falling from y 4 kills while y 3 (the test above) does not, so the lethal distance lies
		// between.
		Assert.Contains("Die", Level("move Player 0 4 0 -1", "frames 1", "move Player 0 0.5", "frames 1"));
	}

	[Fact]
	public void Death_OnSpikes_GameOverLater_MusicSound_NoJump()
	{
		string output = Level("enter PlayerCollider Spikes", "frames 1");
		Assert.Contains("Die", output);
		Assert.Contains("Sound hero_die", output);
		Assert.True(PlayerAnimator().GetBool("IsDead"));
		Assert.True(Obj("MusicGameOver").activeSelf);
		Assert.False(Obj("MusicMain").activeSelf);
		// Death frame plus 40 frames is 0.82 s at 0.02 s a frame, too early for GameOver; 20 more,
		// 1.22 s, is late enough.
		Play("button Jump", "frames 40");
		Assert.False(Obj("GameOver").activeSelf);
		Assert.Equal(0, Velocity("Player").y);
		Play("frames 20");
		Assert.True(Obj("GameOver").activeSelf);
	}

	[Fact]
	public void Death_AlsoBySpearAndZombie()
	{
		Assert.Contains("Die", Level("enter PlayerCollider Spear", "frames 1"));
		// The second Level call reloads the scene, so this death is independent of the first.
		Assert.Contains("Die", Level("event Sarkofag OnAnimationSpawnZombie", "collide PlayerCollider Zombie(Clone)", "frames 1"));
	}

	[Fact]
	public void Footsteps_OneEveryInterval()
	{
		// 100 frames are 2 s of game time.
		Assert.InRange(Count(Level("axis Horizontal 1", "frames 100"), "Sound footstep_"), 3, 4);
	}

	[Fact]
	public void DebugOverlay_PrintsState()
	{
		Assert.Contains("Facing:Right IsOnGround", Level("set Player IsDebugMode true", "frames 1"));
	}

	[Fact]
	public void PressurePlate_PlayerPressesAndReleases()
	{
		string output = Level("enter PlayerCollider PressurePlate", "frames 1");
		// Pressed, the plate sinks from 0.05 to 0.03 and the spikes rise from -0.25 to 0.25;
		// release reverses both.
		Assert.Equal(0.03f, Y("PressurePlate"), 4);
		Assert.Contains("Sound plate_", output);
		Assert.Equal(0.25f, Y("Spikes"), 4);
		Assert.False(Obj("Door").GetComponent<Rigidbody2D>().isKinematic);
		Play("exit PlayerCollider PressurePlate", "frames 1");
		Assert.Equal(0.05f, Y("PressurePlate"), 4);
		Assert.Equal(-0.25f, Y("Spikes"), 4);
	}

	[Fact]
	public void Sticky_PlateAndTriggerStayAfterExit()
	{
		// Set after the first frame's Start; the enters reach the scripts in one frame, the exits
		// in the next.
		Level("set PressurePlate IsSticky true", "set HiddenTrigger IsSticky true",
			"enter PlayerCollider PressurePlate", "enter PlayerCollider HiddenTrigger", "frames 1",
			"exit PlayerCollider PressurePlate", "exit PlayerCollider HiddenTrigger", "frames 1");
		Assert.Equal(0.03f, Y("PressurePlate"), 4);
		Assert.Equal(0.25f, Y("Spikes"), 4);
		Assert.Equal(0.25f, Y("Spikes2"), 4);
	}

	[Fact]
	public void HiddenTrigger_PlayerEnablesAndDisablesTargets()
	{
		Level("enter PlayerCollider HiddenTrigger", "frames 1");
		Assert.Equal(0.25f, Y("Spikes2"), 4);
		Play("exit PlayerCollider HiddenTrigger", "frames 1");
		Assert.Equal(-0.25f, Y("Spikes2"), 4);
	}

	[Fact]
	public void Zombie_PressesPlateButReleasesNoDoor_AndSetsOffNoHiddenTrigger_PlateStaysDownWhileThePlayerStandsOnIt()
	{
		// A frame passes before the contacts so the clone has had Start.
		Level("event Sarkofag OnAnimationSpawnZombie", "frames 1",
			"enter Zombie(Clone) PressurePlate", "enter Zombie(Clone) HiddenTrigger", "frames 1");
		Assert.Equal(0.03f, Y("PressurePlate"), 4);
		Assert.True(Obj("Door").GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal(-0.25f, Y("Spikes2"), 4);
		// The player steps on before the zombie steps off, so the plate stays down and the spikes
		// stay up.
		Play("enter PlayerCollider PressurePlate", "frames 1", "exit Zombie(Clone) PressurePlate", "frames 1");
		Assert.Equal(0.03f, Y("PressurePlate"), 4);
		Assert.Equal(0.25f, Y("Spikes"), 4);
	}

	[Fact]
	public void Traps_SpikesSound_SpearFliesAgainstItsScaleSign_SoundOnce()
	{
		Level();
		Obj("Spear").transform.localScale = new Vector3(-1, 1, 1);
		string output = Play("enter PlayerCollider PressurePlate", "frames 10", "exit PlayerCollider PressurePlate", "frames 1");
		// The expected -9 + 3 × 0.02 × 10 = -8.4 is ten steps of 0.02 s at 3 units a second toward
		// +x.
		Assert.Equal(-9 + 3 * 0.02f * 10, Obj("Spear").transform.position.x, 3);
		Assert.Equal(1, Count(output, "Sound spear"));
		// Spikes sound twice over press and release, the spear once.
		Assert.Equal(2, Count(output, "Sound kolce"));
	}

	[Fact]
	public void Sarcophagus_OpensOnceInTheLight_EventSpawnsZombie()
	{
		Level();
		Assert.False(Obj("Particles").GetComponent<ParticleSystem>().isPlaying);
		// x 6 puts the player 2 units left of the sarcophagus at x 8.
		string output = Play("move Player 6 0.5", "frames 3");
		Assert.True(Obj("Particles").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Obj("Sarkofag").GetComponent<Animator>().GetBool("Run"));
		Assert.Equal(1, Count(output, "Sound sarkofag"));
		Play("event Sarkofag OnAnimationSpawnZombie");
		// The clone stands at the sarcophagus's (8, 0.5) with the prefab's z of -0.1.
		Assert.Equal(new Vector3(8, 0.5f, -0.1f), Obj("Zombie(Clone)").transform.position);
	}

	[Fact]
	public void Zombie_ChasesPlayer_FleesTheLight_HoldsItsDirection()
	{
		Level("button Fire1", "frames 2", "event Sarkofag OnAnimationSpawnZombie", "move Player 6 0.5", "frames 30");
		Assert.Equal(-0.1f, Obj("ZombieSprite").transform.localPosition.x);
		Assert.Equal(-1, Obj("ZombieSprite").transform.localScale.x);
		float before = Velocity("Zombie(Clone)").x;
		Play("button Fire1", "frames 3");
		// Each +0.2 of velocity is a +10 push for one frame under the stub's AddForce; ten frames
		// give +2.
		Assert.Equal(before + 0.2f, Velocity("Zombie(Clone)").x, 4);
		before = Velocity("Zombie(Clone)").x;
		Play("button Fire1", "frames 10");
		Assert.Equal(before + 10 * 0.2f, Velocity("Zombie(Clone)").x, 4);
		Play("frames 30");
		// Thirty more frames leave the sprite facing -1: the direction holds.
		Assert.Equal(-1, Obj("ZombieSprite").transform.localScale.x);
	}

	[Fact]
	public void Zombie_GroansAndBlinks()
	{
		Level("event Sarkofag OnAnimationSpawnZombie", "move Player -20 0.5");
		bool hidden = false, shownAgain = false;
		string output = "";
		// 400 frames are 8 s; the eye must go hidden and later show again.
		for (int i = 0; i < 400; i++)
		{
			output += Play("frames 1");
			bool active = Obj("red_eye").activeSelf;
			shownAgain |= hidden && active;
			hidden |= !active;
		}
		Assert.True(shownAgain);
		Assert.InRange(Count(output, "Sound zombie_"), 1, 3);
	}

	[Fact]
	public void Background_FollowsTheCameraByParallax()
	{
		Level("move Camera 10 4", "frames 1");
		// The background ends at half the camera's (10, 4).
		Assert.Equal(new Vector3(5, 2, 0), Obj("Background").transform.position);
	}
}
