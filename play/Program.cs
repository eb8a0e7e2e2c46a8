using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs frames of 1/30 s and reads commands, one a line, from standard
/// input or from the file named as the argument. Each stands in for a touch or for the screen. At
/// the end the saved state is written beside the program.
/// </summary>
public static class Program
{
	public static void Main(string[] _args)
	{
		bool develop = Array.IndexOf(_args, "--develop") >= 0;
		string file = Array.Find(_args, a => !a.StartsWith("--"));
		TextReader input = file != null ? File.OpenText(file) : Console.In;

		SceneBuilder.Build(develop);
		Wait(1.0f);

		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
		}

		// As the engine saves on quit: the saved state outlives the program.
		PlayerPrefs.Save();
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
	}

	static void Execute(string _line)
	{
		string command = _line.Split(' ')[0];
		string rest = _line.Substring(command.Length).Trim();
		int last = rest.LastIndexOf(' ');
		string path = last < 0 ? rest : rest.Substring(0, last);
		string arg = rest.Substring(last + 1);
		switch (command)
		{
			case "tap":
				Find(path).SendMessage(arg);
				Wait(SceneBuilder.FRAME);
				break;
			case "drag":
				Transform view = Find(path).transform;
				view.localPosition = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), view.localPosition.y, view.localPosition.z);
				Wait(SceneBuilder.FRAME);
				break;
			case "key":
				Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), path), arg == "down");
				break;
			case "wait":
				Wait(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("! unknown command: " + command);
				break;
		}
	}

	static GameObject Find(string _path)
	{
		GameObject go = GameObject.Find(_path);
		if (go == null) throw new ArgumentException("no active object at " + _path);
		return go;
	}

	static void Wait(float _seconds)
	{
		for (int i = 0; i < Math.Max(1, (int)Math.Round(_seconds / SceneBuilder.FRAME)) && !EngineHost.QuitRequested; i++)
		{
			EngineHost.RunFrame(SceneBuilder.FRAME);
		}
	}

	// The screen: each active label under "2D UI" that has text, then the GUI labels of the last frame.
	static void Show()
	{
		Console.WriteLine("--- screen ---");
		ShowLabels(GameObject.Find("2D UI").transform, "");
		foreach (string label in EngineHost.GuiLabels)
		{
			Console.WriteLine("[GUI] " + label);
		}
	}

	static void ShowLabels(Transform _t, string _path)
	{
		UILabel label;
		if (_t.gameObject.TryGetComponent(out label) && label.enabled && label.text.Length > 0)
		{
			Console.WriteLine(_path + ": " + label.text.Replace("\n", " | "));
		}
		for (int i = 0; i < _t.childCount; i++)
		{
			Transform child = _t.GetChild(i);
			if (child.gameObject.activeSelf) ShowLabels(child, _path.Length == 0 ? child.name : _path + "/" + child.name);
		}
	}
}
