/*
 * Exercises the menus from the title screen: panel switching, pause and quit, buying and selecting
 * cars, course selection, settings and develop mode. Each test calls Game.Start first, which
 * empties prefs and rebuilds the scene, so a test can write its own saved state and sees nothing
 * left by another. Panels slide, so most taps are followed by a Wait long enough for the slide to
 * finish before the panel's state is read.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuTests
{
	const string GARAGE = "2D UI/GaragePannel";

	/// <summary>
	/// Every menu is reached through the title tap first; the one-second wait lets the chosen panel
	/// finish sliding in before its buttons are used.
	/// </summary>
	static void OpenMenu(string _open)
	{
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", _open);
		Game.Wait(1);
	}

	/// <summary>
	/// Names of the Player's children, which are the instantiated car models, so a model swap shows
	/// as a changed "(Clone)" name.
	/// </summary>
	static string[] CarModels()
	{
		Transform player = Game.Car.transform;
		return Enumerable.Range(0, player.childCount).Select(i => player.GetChild(i).name).ToArray();
	}

	static bool EngineSound()
	{
		return Game.Get("Sound/CarEngine").GetComponent<AudioSource>().isPlaying;
	}

	[Fact]
	public void TapOnTitleOpensMainMenuWithPlayButton()
	{
		Game.Start();
		Game.Tap("2D UI", "OpenInGamePannel");
		Assert.True(Game.Active("2D UI/InGamePannel"));
		Assert.True(Game.Active("2D UI/InGamePannel/Play"));
		Assert.False(Game.Active("2D UI/TitlePannel"));
	}

	[Fact]
	public void BackKeyDuringRacePausesAndContinueResumesAfterSlideOut()
	{
		Game.Start();
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", "ReadyToStart");
		Game.Wait(2);
		Assert.True(Game.Stage.kIsPlay);
		Assert.True(EngineSound());

		// Escape is held for exactly one frame and then released, as a single press of the back
		// key.
		Input.SetKey(KeyCode.Escape, true);
		Game.Wait(SceneBuilder.FRAME);
		Input.SetKey(KeyCode.Escape, false);
		Assert.True(Game.Active("2D UI/QuitPanel"));
		Assert.Equal(0.0f, Time.timeScale);
		Assert.True(Game.Stage.kIsPause);
		Assert.False(EngineSound());
		float lap = Game.Stage.kPlayTimeLab;
		// A full second at timeScale 0 must leave the lap timer where it was.
		Game.Wait(1);
		Assert.Equal(lap, Game.Stage.kPlayTimeLab);

		Game.Tap("2D UI/QuitPanel", "GameContinue");
		// Continue does not resume at once: the pause holds until the panel has slid out, about a
		// second later.
		Assert.True(Game.Stage.kIsPause);
		Game.Wait(1.1f);
		Assert.False(Game.Active("2D UI/QuitPanel"));
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(Game.Stage.kIsPause);
		Assert.True(EngineSound());
		Game.Wait(0.2f);
		// Once resumed, 0.2 s of frames must move the lap timer on again.
		Assert.True(Game.Stage.kPlayTimeLab > lap);
	}

	[Fact]
	public void GarageBuysCarWithEnoughCoinsAndRefusesWithout()
	{
		Game.Start(false, () => ObscuredPrefs.SetInt(StrDef.MY_COIN, 1500));
		OpenMenu("OpenGaragePannel");

		// In these tests items sit 200 apart, so x = -200·N centres Car_0N; -600 is Car_03, which
		// 1500 coins cannot buy.
		Game.Drag(GARAGE + "/Scroll View", -600);
		Assert.True(Game.Active(GARAGE + "/BUY Button"));
		Game.Tap(GARAGE, "Buy");
		Assert.Equal(0, ObscuredPrefs.GetInt("Car_03"));
		Assert.Equal(1500, Game.Coins);
		Assert.Equal(Color.red, Game.Get("2D UI/InGamePannel/PlayInfomation/Money").GetComponent<UILabel>().color);

		// Car_02 costs 1000: the balance goes from 1500 to 500.
		Game.Drag(GARAGE + "/Scroll View", -400);
		Game.Tap(GARAGE, "Buy");
		Assert.Equal(1, ObscuredPrefs.GetInt("Car_02"));
		Assert.Equal(500, Game.Coins);
	}

	[Fact]
	public void GarageOpensClassCOnlyOnceFiveDCarsAreOwned()
	{
		// Car_01 is owned from the start, so with these three the player owns four D cars and
		// Car_05 becomes the fifth.
		Game.Start(false, () =>
		{
			ObscuredPrefs.SetInt(StrDef.MY_COIN, 10000);
			ObscuredPrefs.SetInt("Car_02", 1);
			ObscuredPrefs.SetInt("Car_03", 1);
			ObscuredPrefs.SetInt("Car_04", 1);
		});
		OpenMenu("OpenGaragePannel");
		// Item 6 is Car_06, the first class C car; its ClassUnLock cover shows while that class is
		// shut.
		string classLock = GARAGE + "/Scroll View/UIGrid/Item 6/itemgroup/ClassUnLock";

		Game.Drag(GARAGE + "/Scroll View", -1200);
		// While class C is shut, the BUY button stays hidden even with 10000 coins.
		Assert.False(Game.Active(GARAGE + "/BUY Button"));
		Assert.True(Game.Active(classLock));

		Game.Drag(GARAGE + "/Scroll View", -1000);
		Game.Tap(GARAGE, "Buy");
		Assert.Equal(1, ObscuredPrefs.GetInt("Car_05"));

		Game.Drag(GARAGE + "/Scroll View", -1200);
		Assert.True(Game.Active(GARAGE + "/BUY Button"));
		Assert.False(Game.Active(classLock));
	}

	[Fact]
	public void GarageSelectShowsLoadingThenAppliesTheOwnedCar()
	{
		Game.Start(false, () => ObscuredPrefs.SetInt("Car_03", 1));
		OpenMenu("OpenGaragePannel");

		Game.Drag(GARAGE + "/Scroll View", -200);
		Assert.False(Game.Active(GARAGE + "/SELECT Button"));
		Game.Drag(GARAGE + "/Scroll View", -600);
		// SELECT shows only for an owned car other than the one in use; Car_03 qualifies here and
		// stops qualifying once it is chosen.
		Assert.True(Game.Active(GARAGE + "/SELECT Button"));

		Assert.Contains("Car_01(Clone)", CarModels());
		Game.Tap(GARAGE, "Select");
		// Selecting swaps the model behind a loading screen that is gone within 2.5 s.
		Assert.True(Game.Active("2D UI/Loading"));
		Game.Wait(2.5f);
		Assert.False(Game.Active("2D UI/Loading"));
		// kSelectCar is zero-based: Car_03 is index 2, and the same index is saved under
		// SelectCar.
		Assert.Equal(2, Game.Stage.kSelectCar);
		Assert.Contains("Car_03(Clone)", CarModels());
		Assert.DoesNotContain("Car_01(Clone)", CarModels());
		Assert.NotEqual(Quaternion.identity, Game.Get("Player/Car_03(Clone)/FrontWheelLeft").localRotation);
		Assert.Equal(2, ObscuredPrefs.GetInt("SelectCar"));
		Assert.Equal(DB.kCarInfoList[2].maxSpeedLevel * 0.1f, Game.Car.kMaxVelocity);
		Assert.False(Game.Active(GARAGE + "/SELECT Button"));
	}

	[Fact]
	public void CourseSelectRefusesLockedCourseAndReplacesCourseOnceOpen()
	{
		Game.Start();
		OpenMenu("OpenTrackPannel");

		Game.Drag("2D UI/TrackPannel/Scroll View", -200);
		Assert.False(Game.Active("2D UI/TrackPannel/SELECT Button"));

		ObscuredPrefs.SetInt("Track_02", 1);
		// One frame after Track_02 is opened in prefs, SELECT appears, so the panel rechecks the
		// lock while it is open, not only when it slides in.
		Game.Wait(SceneBuilder.FRAME);
		Assert.True(Game.Active("2D UI/TrackPannel/SELECT Button"));
		TrackList before = HierarchyMember.instance._TrackList;

		Game.Tap("2D UI/TrackPannel", "Select");
		Game.Wait(1.5f);
		// Choosing a course builds a new TrackList object, so the old reference must differ.
		Assert.NotSame(before, HierarchyMember.instance._TrackList);
		Assert.Equal(1, Game.Stage.kSelectTrack);
		Assert.Equal(1, ObscuredPrefs.GetInt("SelectTrack"));
	}

	[Fact]
	public void SettingsToggleMusicAndSoundAndSaveGraphicLevel()
	{
		Game.Start();
		OpenMenu("OpenSettingPannel");
		const string PANEL = "2D UI/SettingPannel";

		Assert.Equal("Music On", Game.Text(PANEL + "/Music/Label"));
		Game.Tap(PANEL, "Music");
		Assert.Equal("Music Off", Game.Text(PANEL + "/Music/Label"));
		Assert.Equal(0, ObscuredPrefs.GetInt("Music"));
		Game.Tap(PANEL, "Music");
		Assert.Equal("Music On", Game.Text(PANEL + "/Music/Label"));
		Assert.Equal(1, ObscuredPrefs.GetInt("Music"));

		Game.Tap(PANEL, "Sound");
		Assert.Equal("Sound Off", Game.Text(PANEL + "/Sound/Label"));
		Assert.Equal(0, ObscuredPrefs.GetInt("Sound"));

		Game.Tap(PANEL, "GraphicLevel1");
		// The graphic level goes to plain PlayerPrefs, unlike the music and sound flags, which go
		// to ObscuredPrefs.
		Assert.Equal(1, PlayerPrefs.GetInt("QUALITYLEVEL"));
		Game.Tap(PANEL, "GraphicLevel2");
		Assert.Equal(2, PlayerPrefs.GetInt("QUALITYLEVEL"));
		// Level 2 is Medium: only the chosen level's label is yellow.
		Assert.Equal(Color.white, Game.Get(PANEL + "/Graphic/Grid/Low/Label").GetComponent<UILabel>().color);
		Assert.Equal(Color.yellow, Game.Get(PANEL + "/Graphic/Grid/Medium/Label").GetComponent<UILabel>().color);
		Assert.Equal(Color.white, Game.Get(PANEL + "/Graphic/Grid/High/Label").GetComponent<UILabel>().color);
	}

	[Fact]
	public void DevelopModeShowsFpsAndEditorButtonOnlyWhenSet()
	{
		// Develop mode is an argument to SceneBuilder, so the second Game.Start without it must
		// rebuild the scene with no FPS object, no GUI labels and no Editor button.
		Game.Start(true);
		Game.Tap("2D UI", "OpenInGamePannel");
		Assert.NotNull(GameObject.Find("FPS"));
		Assert.NotEmpty(EngineHost.GuiLabels);
		Assert.True(Game.Active("2D UI/InGamePannel/PlayInfomation/Editor"));

		Game.Start();
		Game.Tap("2D UI", "OpenInGamePannel");
		Assert.Null(GameObject.Find("FPS"));
		Assert.Empty(EngineHost.GuiLabels);
		Assert.False(Game.Active("2D UI/InGamePannel/PlayInfomation/Editor"));
	}

	[Fact]
	public void PanelChangeIsRefusedForTheOpenPanelAndWhileInFlight()
	{
		Game.Start();
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", "OpenSettingPannel");
		// This tap comes one frame after the settings tap, while settings is still sliding in, and
		// is refused.
		Game.Tap("2D UI", "OpenGaragePannel");
		Game.Wait(1);
		Assert.True(Game.Active("2D UI/SettingPannel"));
		Assert.False(Game.Active(GARAGE));

		Game.Tap("2D UI", "OpenSettingPannel");
		// Reopening the panel already shown is refused as well: it stays at x = 0 instead of
		// sliding again.
		Assert.Equal(0.0f, Game.Get("2D UI/SettingPannel").localPosition.x);
		Game.Tap("2D UI", "OpenGaragePannel");
		Assert.True(Game.Active(GARAGE));
	}

	[Fact]
	public void QuitPannelQuitsAtTitleAndElsewhereTogglesTheQuitPanel()
	{
		Game.Start();
		// At the title, QuitPannel asks the engine to quit instead of opening a panel.
		Game.Tap("2D UI", "QuitPannel");
		Assert.True(EngineHost.QuitRequested);

		Game.Start();
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", "QuitPannel");
		Assert.False(EngineHost.QuitRequested);
		Assert.True(Game.Active("2D UI/QuitPanel"));
		Assert.Equal(0.0f, Time.timeScale);
		Game.Wait(1);
		// The second tap closes the panel; the slide-out finishes within 1.1 s even though
		// timeScale is 0 until it ends.
		Game.Tap("2D UI", "QuitPannel");
		Game.Wait(1.1f);
		Assert.False(Game.Active("2D UI/QuitPanel"));
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(EngineHost.QuitRequested);
	}
}
