// The host's part: Unity would load the game's scene and run it. Here the same objects are built in
// code (every field, child path, prefab, clip event and button wiring the scripts rely on), then
// commands from standard input drive it: tap PATH, key NAME, wait SECONDS, show, quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "save");
		string line;
		while ((line = Console.ReadLine()) != null && Command(line)) { }
		Host.Quit();
	}

	/// <summary>Builds the scene with its saves in folder, loads it and runs the first frame.</summary>
	public static void Start(string folder)
	{
		Host.Unload();
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = folder;
		Host.Load(Scene.Build());
		Host.Frame();
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "tap":
				Tap(arg);
				Host.Frame();
				break;
			case "key":
				if (Enum.TryParse(arg, out KeyCode key)) Host.Press(key);
				else Console.WriteLine("no such key: " + arg);
				break;
			case "wait":
				for (int i = (int)Math.Round(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) * 60); i > 0; i--) Host.Frame();
				break;
			case "show":
				Console.Write(Show());
				break;
			case "quit":
				return false;
			case "":
				break;
			default:
				Console.WriteLine("commands: tap PATH, key NAME, wait SECONDS, show, quit");
				break;
		}
		return true;
	}

	/// <summary>Active and on the screen: panels slide 805 up or down to leave it.</summary>
	public static bool Visible(GameObject g)
	{
		float y = 0;
		for (Transform t = g.transform; t != null; t = t.parent) y += t.localPosition.y;
		return g.activeInHierarchy && Math.Abs(y) < 800;
	}

	public static void Tap(string path)
	{
		GameObject g = Host.Find(path);
		Button button = g == null ? null : g.GetComponent<Button>();
		Toggle toggle = g == null ? null : g.GetComponent<Toggle>();
		try
		{
			if (g == null || !Visible(g)) Console.WriteLine("not on the screen: " + path);
			else if (button != null && button.interactable) button.onClick.Invoke();
			else if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
			else Console.WriteLine("not tappable: " + path);
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("EXCEPTION " + e);
		}
	}

	/// <summary>Every Text and bar on the screen, a line each: path: text.</summary>
	public static string Show()
	{
		return string.Concat(Host.Walk().Where(g => (g.GetComponent<Text>() != null || g.GetComponent<Slider>() != null) && Visible(g))
			.Select(g => Host.PathOf(g) + ": " + (g.GetComponent<Text>() != null ? g.GetComponent<Text>().text.Replace("\n", "\\n") : "" + g.GetComponent<Slider>().value) + "\n"));
	}
}
