/*
 * The start: plays Unity's part for the game on the engine stand-in. It loads Scene/Intro, then
 * reads commands from standard input, one a line, until quit or the end of input:
 *   wait <seconds>                       runs frames at 60 per second of game time
 *   click <name or path>                 pointer down, up and click on that active object
 *   key <KeyCode>                        a key pressed and released over two frames
 *   hold <KeyCode> / release <KeyCode>   a key held / let go
 *   drag <name or path> <x0> <y0> <x1> <y1>  pointer down at the object's position plus (x0, y0),
 *                                        moved in steps to plus (x1, y1), up
 *   send <object> <method> <message>     what the phone's Java side does with UnitySendMessage
 *   screen [root]                        the active objects under UIRoot (or root) as a tree
 *   quit                                 quits as the phone's back-out would
 * Settings: GAME_DATA_DIR (read by the engine stand-in), GDPR_IP_CHECK_URL (put in place of the
 * IP-country service address), DEVICE_LANGUAGE, DEVICE_NATION and MORE_CDN_URL (read by the Java
 * side's stand-in).
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	const int DragSteps = 10;
	static readonly string DefaultIpCheckUrl = Consts.MetaInfo.gdprIpCheckUrl;

	public static int Main()
	{
		Start();
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
		{
			try
			{
				if (!Run(line.Trim(), Console.Out))
					break;
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + line + " (" + e.Message + ")");
			}
		}
		return 0;
	}

	/// <summary>
	/// Resets the engine, applies the settings and loads the first scene; the tests start so too.
	/// </summary>
	public static void Start()
	{
		Engine.Reset();
		string ipCheckUrl = Environment.GetEnvironmentVariable("GDPR_IP_CHECK_URL");
		Consts.MetaInfo.gdprIpCheckUrl = string.IsNullOrEmpty(ipCheckUrl) ? DefaultIpCheckUrl : ipCheckUrl;
		SceneTable.Install();
		SceneManager.LoadScene(IntroScene.GetScenePath());
	}

	/// <summary>
	/// Runs one command; false when the run ends.
	/// </summary>
	public static bool Run(string line, TextWriter output)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		switch (words[0])
		{
			case "wait":
				Engine.Run(Number(words[1]));
				break;
			case "click":
				Engine.Click(Target(words[1]));
				break;
			case "key":
				Engine.PressKey(Key(words[1]));
				Engine.Frame();
				Engine.Frame();
				break;
			case "hold":
				Engine.KeyDown(Key(words[1]));
				break;
			case "release":
				Engine.KeyUp(Key(words[1]));
				break;
			case "drag":
				Drag(Target(words[1]), new Vector2(Number(words[2]), Number(words[3])), new Vector2(Number(words[4]), Number(words[5])));
				break;
			case "send":
				string[] parts = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
				Engine.UnitySendMessage(parts[1], parts[2], parts.Length > 3 ? parts[3] : "");
				Engine.Frame();
				break;
			case "screen":
				output.Write(ShowScreen(words.Length > 1 ? words[1] : "UIRoot"));
				break;
			case "quit":
				Application.Quit();
				return false;
			default:
				throw new ArgumentException("unknown command");
		}
		return !Engine.HasQuit;
	}

	static void Drag(GameObject target, Vector2 from, Vector2 to)
	{
		Engine.PointerDown(target, from);
		Engine.Frame();
		for (int i = 1; i <= DragSteps; i++)
		{
			Engine.PointerDrag(target, Vector2.Lerp(from, to, (float)i / DragSteps));
			Engine.Frame();
		}
		Engine.PointerUp(target, to);
		Engine.Frame();
	}

	static GameObject Target(string nameOrPath)
	{
		GameObject target = Engine.Find(nameOrPath);
		if (target == null)
			throw new ArgumentException("no active object " + nameOrPath);
		return target;
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The active objects under the named root, one a line, indented by depth, with their texts,
	/// sprites, hidden images, toggles and disabled buttons.
	/// </summary>
	public static string ShowScreen(string rootName)
	{
		StringBuilder text = new StringBuilder();
		GameObject root = Engine.Find(rootName);
		if (root == null)
			text.AppendLine("(no " + rootName + ")");
		else
			Print(root.transform, 0, text);
		return text.ToString();
	}

	static void Print(Transform node, int depth, StringBuilder text)
	{
		text.Append(' ', depth * 2).Append(node.name);
		Text label = node.GetComponent<Text>();
		if (label != null && label.enabled)
			text.Append(" \"").Append(label.text).Append('"');
		Image image = node.GetComponent<Image>();
		if (image != null && !image.enabled)
			text.Append(" (hidden)");
		else if (image != null && image.sprite != null)
			text.Append(" [").Append(image.sprite.name).Append(']');
		Toggle toggle = node.GetComponent<Toggle>();
		if (toggle != null)
			text.Append(toggle.isOn ? " (on)" : " (off)");
		Selectable selectable = node.GetComponent<Selectable>();
		if (selectable != null && !selectable.interactable)
			text.Append(" (disabled)");
		text.AppendLine();
		foreach (Transform child in node)
		{
			if (child.gameObject.activeSelf)
				Print(child, depth + 1, text);
		}
	}
}
