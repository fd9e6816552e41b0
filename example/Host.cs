using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: it builds each scene as Unity would load it, with blank placeholders for art and
/// sound, and turns each line read from standard input into a click, key, text, frames or physics.
/// </summary>
static public class Host
{
	static void Main(string[] args)
	{
		if(args.Length == 2) start(int.Parse(args[0]), int.Parse(args[1]));
		else start();
		show();
		for(string line; !Engine.quit && (line = Console.ReadLine()) != null; show())
		{
			try { run(line); }
			catch(Exception e) { Console.WriteLine(e.GetBaseException().Message + " Commands: click X Y, key Escape, type TEXT, wait S, hit A B, enter A B"); }
		}
	}

	static public void start(int width = 1280, int height = 800)
	{
		Screen.width = width;
		Screen.height = height;
		PlayerPrefs.DeleteAll();
		Engine.scenes["menu"] = menu;
		Engine.scenes["play"] = play;
		Engine.start("menu");
		Engine.frame();
	}

	/// <summary>
	/// One command, then a frame that takes it and one that shows what it did, or for wait the frames
	/// of S seconds.
	/// </summary>
	static public void run(string line)
	{
		var w = line.Split(' ', 3);
		int frames = 2;
		switch(w[0])
		{
			case "click": Engine.click = new Vector2(float.Parse(w[1]), float.Parse(w[2])); break;
			case "key": Engine.key = Enum.Parse<KeyCode>(w[1]); break;
			case "type": Engine.typed = line.Length > 5 ? line.Substring(5) : ""; break;
			case "wait": frames = (int)Math.Round(float.Parse(w[1]) / Engine.step); break;
			case "hit": Engine.send(find(w[1]), "OnCollisionEnter", new Collision { gameObject = find(w[2]) }); break;
			case "enter": Engine.send(find(w[1]), "OnTriggerEnter", new Collider { gameObject = find(w[2]) }); break;
			default: throw new FormatException("Unknown command.");
		}
		for(int i = 0; i < frames; i++) Engine.frame();
	}

	static GameObject find(string name)
	{
		return GameObject.Find(name) ?? throw new ArgumentException("No " + name + " on the table.");
	}

	static void show()
	{
		Engine.said.ForEach(Console.WriteLine);
		Engine.said.Clear();
		foreach(var d in Engine.drawn)
			Console.WriteLine("  " + d.what + " " + d.name + " at " + d.rect.x + "," + d.rect.y + " " + d.rect.width + "x" + d.rect.height);
	}

	static void menu()
	{
		var go = add(new GameObject("menu"));
		go.AddComponent<AudioSource>();
		art(go.AddComponent<main_menu>());
	}

	/// <summary>
	/// ball_1 to ball_9 racked as a diamond from ball_1 at the apex, ball_9 in the middle, and the cue
	/// ball's prefab, kept out of the scene, at the head spot. No table or cushions: the host's hit and
	/// enter commands are the physics.
	/// </summary>
	static void play()
	{
		float[] x = { 0, -0.5f, 0.5f, -1, 1, -0.5f, 0.5f, 0, 0 }, z = { 5, 6, 6, 7, 7, 8, 8, 9, 7 };
		for(int i = 0; i < 9; i++)
			body(add(new GameObject("ball_" + (i + 1))), x[i], z[i]).drag = 1;
		body(add(new GameObject("Cue Stick")), 0, -7);
		for(int i = 1; i <= 6; i++)
		{
			var pocket = add(new GameObject("pocket_" + i));
			pocket.AddComponent<AudioSource>();
			art(pocket.AddComponent<packat>());
		}
		var manna = new GameObject("manna");
		body(manna, 0, -5).drag = 1;
		manna.AddComponent<AudioSource>();
		art(manna.AddComponent<ball>());
		var controller = add(new GameObject("Controller")).AddComponent<Controller>();
		art(controller);
		controller.manna = manna;
		var sprite = add(new GameObject("sprite"));
		sprite.AddComponent<Renderer>();
		art(sprite.AddComponent<SpriteTexture>());
	}

	static GameObject add(GameObject go)
	{
		Engine.scene.Add(go);
		return go;
	}

	static Rigidbody body(GameObject go, float x, float z)
	{
		go.transform.position = new Vector3(x, 0, z);
		return go.AddComponent<Rigidbody>();
	}

	/// <summary>
	/// Blank placeholders, named after their fields, for a script's art and sound.
	/// </summary>
	static void art(object script)
	{
		foreach(var f in script.GetType().GetFields())
			if(f.GetValue(script) is Texture[] list)
				for(int i = 0; i < list.Length; i++) list[i] = new Texture { name = f.Name + "[" + i + "]" };
			else if(f.FieldType.IsSubclassOf(typeof(UnityEngine.Object)) && f.FieldType != typeof(GameObject))
			{
				var o = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
				o.name = f.Name;
				f.SetValue(script, o);
			}
	}
}
