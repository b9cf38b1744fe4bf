// A plain stand-in for the game engine (not the engine itself): animation values, sound (each
// sound writes a line naming its clip), particles, camera, input, screen, time and the GUI label.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Component
	{
		public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { Values[name] = value; }
		public void SetBool(string name, bool value) { Values[name] = value; }
		public void SetInteger(string name, int value) { Values[name] = value; }
		public float GetFloat(string name) { return Values.TryGetValue(name, out object v) ? (float)v : 0; }
		public bool GetBool(string name) { return Values.TryGetValue(name, out object v) && (bool)v; }
		public int GetInteger(string name) { return Values.TryGetValue(name, out object v) ? (int)v : 0; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;

		public void Play() { PlayOneShot(clip); }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("Sound " + clip.name); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			Console.WriteLine("Sound " + clip.name + " at " + position);
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public class Camera : Component
	{
		// The first active camera tagged MainCamera.
		public static Camera main
		{
			get { return GameObject.SceneObjects.Where(go => go.activeInHierarchy && go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
	}

	public enum KeyCode { F5 }

	// The host sets the state: a key, button or click is down for one frame, an axis holds its value.
	public static class Input
	{
		public static readonly HashSet<string> Down = new HashSet<string>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) { return Down.Contains(key.ToString()); }
		public static bool GetButtonDown(string buttonName) { return Down.Contains(buttonName); }
		public static bool GetMouseButtonDown(int button) { return Down.Contains("Mouse" + button); }
		public static float GetAxisRaw(string axisName) { return Axes.TryGetValue(axisName, out float v) ? v : 0; }
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 600;
	}

	// LoadLevel and Quit record what was asked; the host acts on it after the frame.
	public static class Application
	{
		public static string levelToLoad;
		public static bool quitRequested;

		public static void LoadLevel(string name) { levelToLoad = name; }
		public static void Quit() { quitRequested = true; }
	}

	public static class Time
	{
		public static float time;
		public static int frameCount;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { Console.WriteLine(text); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}
}
