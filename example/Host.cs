// The example: plays the engine's part for the scripts in src/. It builds the scenes from code,
// runs frames in the engine's order and reads what a player and the physics do from standard
// input, one command a line (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Host
{
	/// <summary>
	/// Maps each contact kind to the message both objects get; stay is sent only by Frame, for
	/// pairs still in s_Overlaps.
	/// </summary>
	private static readonly Dictionary<string, string> s_ContactMessages = new Dictionary<string, string>
	{
		["enter"] = "OnTriggerEnter2D", ["stay"] = "OnTriggerStay2D", ["exit"] = "OnTriggerExit2D", ["collide"] = "OnCollisionEnter2D",
	};

	/// <summary>
	/// Objects already sent Start; HashSet.Add returns false for these, so Frame starts each object
	/// once, on its first frame active, until Load clears the set.
	/// </summary>
	private static readonly HashSet<GameObject> s_Started = new HashSet<GameObject>();
	/// <summary>
	/// Trigger pairs entered and not yet exited; entering twice holds a pair twice, while one exit
	/// drops it in either order.
	/// </summary>
	private static readonly List<(GameObject, GameObject)> s_Overlaps = new List<(GameObject, GameObject)>();
	/// <summary>
	/// Contacts typed since the last frame, queued so they reach the scripts after FixedUpdate
	/// instead of the moment they are typed.
	/// </summary>
	private static readonly List<Action> s_Contacts = new List<Action>();

	public static void Main()
	{
		Load("Menu");
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	public static void Load(string level)
	{
		// Walks a copy so the removals cannot alter the sequence being enumerated.
		foreach (GameObject go in GameObject.SceneObjects.ToList())
		{
			go.RemoveFromScene(true);
		}
		// Keys, axes, queued contacts and a pending level or quit request would otherwise carry
		// into the new scene.
		s_Started.Clear();
		s_Overlaps.Clear();
		s_Contacts.Clear();
		Input.Down.Clear();
		Input.Axes.Clear();
		Application.levelToLoad = null;
		Application.quitRequested = false;
		if (level == "Level_1")
		{
			BuildLevel1();
		}
		else
		{
			BuildMenu();
		}
	}

	public static void Run(string line)
	{
		// A blank line gives no words, so the null case skips it; too few words throw and the
		// catch below prints the line.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w.FirstOrDefault())
			{
				case null:
					break;
				case "key":
				case "button":
					// Down is cleared after every frame, so a key or button counts as pressed for
					// the next frame only.
					Input.Down.Add(w[1]);
					break;
				case "axis":
					Input.Axes[w[1]] = Number(w[2]);
					break;
				case "click":
					Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]));
					Input.Down.Add("Mouse0");
					break;
				case "frames":
					for (int i = int.Parse(w[1]); i > 0 && !Application.quitRequested; i--)
					{
						Frame();
					}
					break;
				case "move":
					Transform t = Find(w[1]).transform;
					t.position = new Vector3(Number(w[2]), Number(w[3]), t.position.z);
					if (w.Length > 5)
					{
						t.GetComponent<Rigidbody2D>().velocity = new Vector2(Number(w[4]), Number(w[5]));
					}
					break;
				case "enter":
				case "exit":
				case "collide":
					GameObject a = Find(w[1]), b = Find(w[2]);
					s_Contacts.Add(() => Contact(a, b, w[0]));
					break;
				case "event":
					Find(w[1]).SendMessage(w[2]);
					break;
				case "set":
					MonoBehaviour script = Find(w[1]).GetComponent<MonoBehaviour>();
					// Only the first script on the object and only a public field by that name can
					// be set.
					FieldInfo field = script?.GetType().GetField(w[2]) ?? throw new ArgumentException("no field " + w[2] + " on " + w[1]);
					field.SetValue(script, Convert.ChangeType(w[3], field.FieldType, CultureInfo.InvariantCulture));
					break;
				case "show":
					Console.WriteLine(Show(Find(w[1])));
					break;
				default:
					Console.WriteLine("unknown command: " + w[0]);
					break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("could not do '" + line + "': " + (e.InnerException ?? e).Message);
		}
	}

	public static GameObject Find(string name)
	{
		// With duplicate names, such as two Smoke(Clone) puffs, the first in scene order wins.
		return GameObject.SceneObjects.FirstOrDefault(go => go.name == name) ?? throw new ArgumentException("unknown object " + name);
	}

	// One frame = one fixed step: Start for what is new, FixedUpdate, contacts, Update, OnGUI.
	private static void Frame()
	{
		Time.frameCount++;
		// Only objects active as the frame begins take part; one created during a frame gets Start
		// and updates no earlier than the next frame.
		List<GameObject> objects = GameObject.SceneObjects.Where(go => go.activeInHierarchy).ToList();
		foreach (GameObject go in objects.Where(s_Started.Add))
		{
			go.SendMessage("Start");
		}
		SendToAll(objects, "FixedUpdate");
		s_Contacts.ForEach(contact => contact());
		s_Contacts.Clear();
		// Pairs entered earlier in this same frame already get stay here.
		s_Overlaps.ToList().ForEach(pair => Contact(pair.Item1, pair.Item2, "stay"));
		SendToAll(objects, "Update");
		SendToAll(objects, "OnGUI");
		// Time advances after all messages, so every script in a frame reads the same time; 50
		// frames make one second at 0.02.
		Time.time += Time.fixedDeltaTime;
		Input.Down.Clear();
		if (Application.levelToLoad != null)
		{
			Load(Application.levelToLoad);
		}
	}

	private static void SendToAll(List<GameObject> objects, string message)
	{
		// Rechecks each object, so one deactivated by an earlier message this frame gets nothing
		// more.
		foreach (GameObject go in objects.Where(go => go && go.activeInHierarchy))
		{
			go.SendMessage(message);
		}
	}

	// Tells the scripts of both objects that they start, go on or stop touching the other.
	private static void Contact(GameObject a, GameObject b, string kind)
	{
		if (kind == "enter")
		{
			s_Overlaps.Add((a, b));
		}
		else if (kind == "exit")
		{
			s_Overlaps.RemoveAll(pair => pair == (a, b) || pair == (b, a));
		}
		foreach (var (self, other) in new[] { (a, b), (b, a) })
		{
			self.SendMessage(s_ContactMessages[kind], kind == "collide" ? new Collision2D { gameObject = other } : (object)other.GetComponent<Collider2D>());
		}
	}

	private static string Show(GameObject go)
	{
		string s = $"{go.name} position={go.transform.position} scale={go.transform.localScale} active={go.activeSelf}";
		Rigidbody2D body = go.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			s += $" velocity={body.velocity} gravityScale={body.gravityScale} drag={body.drag} isKinematic={body.isKinematic}";
		}
		Animator animator = go.GetComponent<Animator>();
		if (animator != null)
		{
			s += string.Concat(animator.Values.Select(v => $" {v.Key}={v.Value}"));
		}
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		if (sprite != null)
		{
			s += " alpha=" + sprite.color.a;
		}
		ParticleSystem particles = go.GetComponent<ParticleSystem>();
		if (particles != null)
		{
			s += " playing=" + particles.isPlaying;
		}
		return s;
	}

	private static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
