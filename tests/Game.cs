using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as play/ does, from an emptied scene and prefs, and drives it with frames, taps
/// and keys. Tests share the engine's static state, so they run one at a time.
/// </summary>
public static class Game
{
	/// <summary>_save, when given, writes an earlier session's saved state before the scene loads.</summary>
	public static void Start(bool _develop = false, System.Action _save = null)
	{
		EngineHost.Clear();
		PlayerPrefs.DeleteAll();
		ObscuredPrefs.DeleteAll();
		DB.kCarInfoList.Clear();
		DB.kTrackInfoList.Clear();
		LogManager.instance = null;
		Everyplay.SharingModalShown = false;
		if (_save != null) _save();
		SceneBuilder.Build(_develop);
		Wait(1.0f);
	}

	public static void Wait(float _seconds)
	{
		for (int i = 0; i < (int)System.Math.Round(_seconds / SceneBuilder.FRAME); i++) EngineHost.RunFrame(SceneBuilder.FRAME);
	}

	/// <summary>A button press: SendMessage on the object at the path, then a frame.</summary>
	public static void Tap(string _path, string _method)
	{
		GameObject go = GameObject.Find(_path);
		Assert.True(go != null, _path + " is not active");
		go.SendMessage(_method);
		Wait(SceneBuilder.FRAME);
	}

	/// <summary>A drag that leaves the scroll view at localPosition.x = _x, then a frame.</summary>
	public static void Drag(string _view, float _x)
	{
		Transform view = Get(_view);
		view.localPosition = new Vector3(_x, view.localPosition.y, view.localPosition.z);
		Wait(SceneBuilder.FRAME);
	}

	public static Transform Get(string _path)
	{
		string[] parts = _path.Split(new[] { '/' }, 2);
		Transform root = GameObject.Find(parts[0]).transform;
		return parts.Length == 1 ? root : root.Find(parts[1]);
	}

	public static string Text(string _path)
	{
		return Get(_path).GetComponent<UILabel>().text;
	}

	public static bool Active(string _path)
	{
		return Get(_path).gameObject.activeInHierarchy;
	}

	public static StagePlayManager Stage { get { return StagePlayManager.Instance; } }
	public static Player Car { get { return HierarchyMember.instance._Player; } }
	public static int Coins { get { return ObscuredPrefs.GetInt(StrDef.MY_COIN); } }

	/// <summary>
	/// From the main menu, a race: Ready/Go, then each frame steers into the turn that the car is on
	/// when _steer is set, until the result shows.
	/// </summary>
	public static void Race(bool _steer = true)
	{
		Tap("2D UI", "OpenInGamePannel");
		Tap("2D UI", "ReadyToStart");
		Drive(_steer);
	}

	/// <summary>Runs frames of the race under way until the result shows.</summary>
	public static void Drive(bool _steer = true)
	{
		for (int i = 0; i < 30 * 120 && !Stage.kIsEnableResult; i++)
		{
			string shape = Car.kCurrentTrack.GetComponent<Track>().kShape.ToString();
			Input.SetKey(KeyCode.LeftArrow, _steer && shape.Contains("Left"));
			Input.SetKey(KeyCode.RightArrow, _steer && shape.Contains("Right"));
			EngineHost.RunFrame(SceneBuilder.FRAME);
		}
		Input.SetKey(KeyCode.LeftArrow, false);
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.True(Stage.kIsEnableResult, "the race did not end");
	}
}
