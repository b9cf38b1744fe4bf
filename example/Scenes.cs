// The example's scenes, built from code as the engine's scene files would hold them: the menu, and
// Level_1 with every object, child, tag, layer, prefab and inspector value that the scripts use.
// Clips are named placeholders: there is no art and no sound.
using UnityEngine;

public static partial class Host
{
	private static void BuildMenu()
	{
		Obj("Camera").AddComponent<Camera>();
		Obj("Menu").AddComponent<MenuGlobals>();
	}

	private static void BuildLevel1()
	{
		// Tagged MainCamera so Camera.main finds it; the menu's camera is untagged.
		Obj("Camera", tag: "MainCamera").AddComponent<Camera>();
		Obj("Background").AddComponent<BackgroundScript>();
		// A 100 by 1 box centred at y -0.5 has its top at y 0, where the player's 1-high box
		// centred at 0.5 stands.
		Box(Obj("Ground", 0, -0.5f, layer: "Ground"), 100, 1);
		Box(Obj("Ladder", 5, 2, layer: "Ladder"), 0.5f, 4);

		// Built and then removed from the scene so it serves only as the prefab that SmokePrefab
		// points to.
		GameObject smoke = Obj("Smoke");
		smoke.AddComponent<SmokeScript>();
		smoke.RemoveFromScene();
		GameObject globalsObj = Obj("Globals", tag: "Globals");
		Globals globals = globalsObj.AddComponent<Globals>();
		globals.Mask01 = Obj("Mask01", parent: globalsObj);
		globals.Mask01.AddComponent<SpriteRenderer>();
		globals.MusicMain = Obj("MusicMain", parent: globalsObj);
		globals.MusicGameOver = Obj("MusicGameOver", parent: globalsObj);
		globals.KolceAudioClip = Clip("kolce");
		globals.SmokePrefab = smoke.transform;

		GameObject player = Box(Obj("Player", 0, 0.5f, tag: "Player"), 0.5f, 1);
		player.AddComponent<Rigidbody2D>();
		PlayerController controller = player.AddComponent<PlayerController>();
		// PlayerSprite sits 0.05 right of the player; turning left mirrors this to -0.05.
		GameObject sprite = Obj("PlayerSprite", 0.05f, 0, player);
		sprite.AddComponent<Animator>();
		GameObject lighting = Obj("Lighting", 0.2f, 0.3f, player);
		Obj("Flashlight", 0.5f, 0, lighting);
		Obj("mask_01", parent: lighting);
		// Starts inactive; switching the flashlight swaps it with mask_01.
		Obj("mask_02", parent: lighting).SetActive(false);
		GameObject circle = Obj("PlayerCollider", 0, -0.25f, player, tag: "PlayerCollider");
		circle.AddComponent<Collider2D>();
		circle.AddComponent<PlayerCircleColliderScript>();
		controller.UpperCollider = Obj("UpperCollider", 0, 0.25f, player).AddComponent<Collider2D>();
		controller.Lighting = lighting;
		controller.SubObjects = new[] { sprite.transform, lighting.transform };
		// Only the Ground layer's bit, so ray casts with this mask skip every other layer.
		controller.CollisionMask = 1 << LayerMask.NameToLayer("Ground");
		controller.GameOverObj = Obj("GameOver");
		controller.GameOverObj.SetActive(false);
		controller.FootstepAudioClips = new[] { Clip("footstep_1"), Clip("footstep_2") };
		controller.HeroDieAudioClip = Clip("hero_die");

		// Centred at -0.25 and 0.5 high, the spikes end exactly at the ground's top at y 0.
		GameObject spikes = Box(Obj("Spikes", -5, -0.25f, layer: "Kolce"), 1, 0.5f);
		GameObject door = Obj("Door", -7, 3, layer: "Door");
		door.AddComponent<Rigidbody2D>().isKinematic = true;
		door.AddComponent<DoorScript>();
		GameObject spear = Box(Obj("Spear", -9, 1, layer: "Spear"), 1, 0.1f);
		spear.AddComponent<AudioSource>().clip = Clip("spear");
		spear.AddComponent<SpearScript>();
		// Rests at y 0.05; the tests expect 0.03 while pressed.
		GameObject plate = Box(Obj("PressurePlate", -3, 0.05f), 1, 0.1f);
		plate.AddComponent<AudioSource>();
		PressurePlateScript plateScript = plate.AddComponent<PressurePlateScript>();
		plateScript.AudioClips = new[] { Clip("plate_1"), Clip("plate_2") };
		plateScript.TargetObjects = new[] { spikes, door, spear };

		GameObject hiddenTrigger = Box(Obj("HiddenTrigger", 3, 0.5f), 0.5f, 1);
		hiddenTrigger.AddComponent<InvisibleTriggerScript>().TargetObjects = new[] { Box(Obj("Spikes2", 4, -0.25f, layer: "Kolce"), 1, 0.5f) };

		GameObject zombie = Box(Obj("Zombie", 0, 0, layer: "Enemy"), 0.5f, 1);
		// Set after Obj so the z of -0.1 carries into each clone, e.g. a spawn at (8, 0.5, -0.1).
		zombie.transform.localPosition = new Vector3(0, 0, -0.1f);
		zombie.AddComponent<Rigidbody2D>();
		zombie.AddComponent<AudioSource>();
		GameObject zombieSprite = Obj("ZombieSprite", 0.1f, 0, zombie);
		Obj("red_eye", 0.1f, 0.3f, zombieSprite);
		Zombie zombieScript = zombie.AddComponent<Zombie>();
		zombieScript.SubObjects = new[] { zombieSprite.transform };
		zombieScript.AudioClips = new[] { Clip("zombie_1"), Clip("zombie_2") };
		// Removed like the smoke, so only spawned clones act.
		zombie.RemoveFromScene();

		GameObject sarkofagStuff = Obj("SarkofagStuff", 8, 0.5f);
		sarkofagStuff.AddComponent<AudioSource>().clip = Clip("sarkofag");
		Obj("Particles", parent: sarkofagStuff).AddComponent<ParticleSystem>();
		GameObject sarkofag = Obj("Sarkofag", parent: sarkofagStuff);
		sarkofag.AddComponent<Animator>();
		// Sarkofag sits at its parent's (8, 0.5) since Obj gives it local (0, 0).
		sarkofag.AddComponent<SarkofagScript>().ZombiePrefab = zombie;
	}

	private static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, string layer = "Default", string tag = "Untagged")
	{
		// The layer name gets its number from LayerMask.NameToLayer, which adds names it has not
		// seen.
		var go = new GameObject(name) { layer = LayerMask.NameToLayer(layer), tag = tag };
		// The parent is set before localPosition, so x and y are relative to the parent; z is
		// always 0 here.
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	private static GameObject Box(GameObject go, float width, float height)
	{
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	private static AudioClip Clip(string name)
	{
		// Only a name: sounds print it as Sound plus the name.
		return new AudioClip { name = name };
	}
}
