/*
 * Covers the develop-mode editor panel, the particle pool, the extreme course's moving side piece,
 * the on-screen log, the sounds and the speed gauge. Each test starts with Game.Start and reads
 * the effect from prefs or from objects in the built scene; races run on the first course unless
 * the saved state picks another.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class PartTests
{
	const string EDITOR = "2D UI/EditorPannel";

	/// <summary>
	/// The Editor button exists only in develop mode, as MenuTests shows, so callers start with
	/// Game.Start(true).
	/// </summary>
	static void OpenEditor()
	{
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", "OpenEditorPannel");
		Game.Wait(1);
	}

	/// <summary>
	/// Starts a race without driving it; frames then come from Game.Wait or Game.Drive.
	/// </summary>
	static void StartRace()
	{
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", "ReadyToStart");
	}

	[Fact]
	public void EditorMaxVelocityUpRaisesShownAndRaceTopSpeedUntilRefresh()
	{
		Game.Start(true);
		OpenEditor();
		float shown = float.Parse(Game.Text(EDITOR + "/Ability/MaxVelocity/Txt"));
		Game.Tap(EDITOR, "MaxVelocityUp");
		// RotationUp is tapped as a control: it must not move the MaxVelocity text.
		Game.Tap(EDITOR, "RotationUp");
		Assert.Equal(shown + 1, float.Parse(Game.Text(EDITOR + "/Ability/MaxVelocity/Txt")), 3);

		StartRace();
		Game.Wait(1 + 8);
		Assert.Equal("Track1", Game.Car.kCurrentTrack.name);
		// After 9 s the car is still on Track1 at top speed, which is kMaxVelocity plus the 0.1
		// that the single step added.
		Assert.Equal(Game.Car.kMaxVelocity + 0.1f, Game.Car.kCurrentVelocity, 4);

		Game.Tap("2D UI", "OpenEditorPannel");
		Game.Wait(1);
		Game.Tap(EDITOR, "RefreshAbility");
		Assert.Equal(shown, float.Parse(Game.Text(EDITOR + "/Ability/MaxVelocity/Txt")), 3);
		// Refresh zeroes both saved editor offsets, which is why the shown value drops back.
		Assert.Equal(0f, PlayerPrefs.GetFloat("MAX_VELOCITY"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("WHEEL_SENSITIVITY"));
	}

	[Fact]
	public void EditorMoneyCarOpenAndResetsChangeTheSavedState()
	{
		Game.Start(true, () =>
		{
			ObscuredPrefs.SetFloat("Track_01BestTime", 30f);
			ObscuredPrefs.SetInt("Track_01Mission", 2);
			ObscuredPrefs.SetInt("Track_02", 1);
			ObscuredPrefs.SetInt("SelectTrack", 1);
			PlayerPrefs.SetInt("GamePlayCount", 2);
		});
		Assert.Equal(1, Game.Stage.kSelectTrack);
		OpenEditor();

		// Money moves in steps of 10000: 0 to 10000 to 20000, back to 10000, then two steps down
		// stop at 0 instead of reaching -10000.
		Game.Tap(EDITOR, "MoneyUp");
		Game.Tap(EDITOR, "MoneyUp");
		Assert.Equal(20000, Game.Coins);
		Game.Tap(EDITOR, "MoneyDown");
		Assert.Equal(10000, Game.Coins);
		Assert.Equal("10000", Game.Text(EDITOR + "/Money/Txt"));
		Game.Tap(EDITOR, "MoneyDown");
		Game.Tap(EDITOR, "MoneyDown");
		Assert.Equal(0, Game.Coins);

		// The editor's car cursor starts at Car_01, so one Next makes CarOpen open Car_02.
		Game.Tap(EDITOR, "NextCarInGarage");
		Game.Tap(EDITOR, "CarOpen");
		Assert.Equal(1, ObscuredPrefs.GetInt("Car_02"));
		Game.Tap("2D UI", "OpenGaragePannel");
		Game.Wait(1);
		Assert.False(Game.Active("2D UI/GaragePannel/Scroll View/UIGrid/Item 2/itemgroup/UnLock"));
		Game.Drag("2D UI/GaragePannel/Scroll View", -400);
		Assert.True(Game.Active("2D UI/GaragePannel/SELECT Button"));
		Game.Tap("2D UI/GaragePannel", "Select");
		Game.Wait(2);
		Assert.Equal(1, Game.Stage.kSelectCar);

		Game.Tap("2D UI", "OpenEditorPannel");
		Game.Wait(1);
		Game.Tap(EDITOR, "RefreshGarage");
		// RefreshGarage leaves only Car_01 owned and moves the selection back to index 0, both in
		// memory and in prefs.
		Assert.Equal(1, ObscuredPrefs.GetInt("Car_01"));
		Assert.Equal(0, ObscuredPrefs.GetInt("Car_02"));
		Assert.Equal(0, Game.Stage.kSelectCar);
		Assert.Equal(0, ObscuredPrefs.GetInt("SelectCar"));

		Game.Tap(EDITOR, "RefreshRecord");
		Assert.Equal(0f, ObscuredPrefs.GetFloat("Track_01BestTime"));
		Assert.Equal(0, ObscuredPrefs.GetInt("Track_01Mission"));

		Game.Tap(EDITOR, "RefreshTrackList");
		Assert.Equal(1, ObscuredPrefs.GetInt("Track_01"));
		Assert.Equal(0, ObscuredPrefs.GetInt("Track_02"));
		Assert.Equal(0, Game.Stage.kSelectTrack);
		Assert.Equal(0, ObscuredPrefs.GetInt("SelectTrack"));

		Game.Tap(EDITOR, "RefreshPlayCount");
		Assert.Equal(0, PlayerPrefs.GetInt("GamePlayCount"));
	}

	[Fact]
	public void PooledParticlePlaysThenReturnsToThePool()
	{
		Game.Start();
		Game.Wait(1.5f);
		// A spark asset with a 0.5 s particle duration is registered so that Create can build two
		// pooled copies of it.
		GameObject fx = EngineHost.CreateAsset("FX/Spark");
		fx.GetComponent<ParticleSystem>().duration = 0.5f;
		fx.AddComponent<ParticlePoolObject>();
		ObjectPoolManager.instance.Create("FX/Spark", "Spark", 2);

		GameObject spark = ObjectPoolManager.instance.GetGameObject("Spark");
		Assert.True(spark.activeSelf);
		spark.GetComponent<ParticlePoolObject>().Play();
		Assert.True(spark.GetComponent<ParticleSystem>().isPlaying);

		Game.Wait(0.6f);
		// 0.6 s is past the 0.5 s duration, so the spark has switched itself off and gone back;
		// the pool then hands out exactly its two copies, then null.
		Assert.False(spark.activeSelf);
		Assert.NotNull(ObjectPoolManager.instance.GetGameObject("Spark"));
		Assert.NotNull(ObjectPoolManager.instance.GetGameObject("Spark"));
		Assert.Null(ObjectPoolManager.instance.GetGameObject("Spark"));
	}

	[Fact]
	public void ExtremeCourseSlidesSidePieceInOnItsStraightAndBackOnNextRace()
	{
		Game.Start(false, () =>
		{
			ObscuredPrefs.SetInt("Track_36", 1);
			// Course index 35 is Track_36, opened here so that it can be selected.
			ObscuredPrefs.SetInt("SelectTrack", 35);
		});
		Transform side = HierarchyMember.instance._TrackList.transform.Find("Track2/Side");
		Vector3 from = new Vector3(-10, 0, 0);
		// The side piece starts at x = -10 and must not move while the car is still on Track0.
		Assert.Equal(from, side.localPosition);

		StartRace();
		for (int i = 0; i < 30 * 30 && Game.Car.kCurrentTrack.name == "Track0"; i++)
		{
			Assert.Equal(from, side.localPosition);
			EngineHost.RunFrame(SceneBuilder.FRAME);
		}
		Assert.Equal("Track1", Game.Car.kCurrentTrack.name);
		Game.Wait(0.3f);
		// Within 0.3 s of the car entering Track1, the side piece has slid fully to zero.
		Assert.Equal(Vector3.zero, side.localPosition);

		Game.Drive();
		Assert.True(Game.Car.kIsFinish);
		Game.Wait(6);
		StartRace();
		// A new race puts it back at -10 at once, before any frame runs.
		Assert.Equal(from, side.localPosition);
	}

	[Fact]
	public void LogKeepsTheLastFiveLines()
	{
		Game.Start();
		foreach (string line in new[] { "a", "b", "c", "d", "e", "f" })
		{
			LogManager.instance.Write(line);
		}
		// Six writes keep the last five, with the oldest dropped and the rest joined by newlines.
		Assert.Equal("b\nc\nd\ne\nf", Game.Text("Log"));
	}

	[Fact]
	public void MusicStopsFromSettingsAndEngineAndSkidFollowTheCar()
	{
		Game.Start();
		AudioSource bgm = Game.Get("Sound/BackgroundMusic").GetComponent<AudioSource>();
		Assert.True(bgm.isPlaying);
		Assert.Contains(bgm.clip, SoundManager.instance.kBGMSuffleList);
		Game.Tap("2D UI", "OpenSettingPannel");
		Game.Wait(1);
		Game.Tap("2D UI/SettingPannel", "Music");
		Game.Wait(1);
		Assert.False(bgm.isPlaying);
		Assert.Equal(0, ObscuredPrefs.GetInt("Music"));

		StartRace();
		Game.Wait(1.5f);
		AudioSource engine = Game.Get("Sound/CarEngine").GetComponent<AudioSource>();
		Assert.True(Game.Car.kCurrentVelocity > 0 && Game.Car.kCurrentVelocity < Game.Car.kMaxVelocity);
		// Engine pitch runs from 0.3 at rest to 2.3 at top speed; at half speed it is 0.5 × 2 +
		// 0.3 = 1.3.
		Assert.Equal((Game.Car.kCurrentVelocity / Game.Car.kMaxVelocity) * 2 + 0.3f, engine.pitch, 4);

		AudioSource skid = Game.Get("Sound/SkidEffect").GetComponent<AudioSource>();
		Assert.False(skid.isPlaying);
		Input.SetKey(KeyCode.LeftArrow, true);
		Game.Wait(0.2f);
		// The skid sound plays only while a turn key is held and stops in the first frame after
		// release.
		Assert.True(skid.isPlaying);
		Input.SetKey(KeyCode.LeftArrow, false);
		Game.Wait(SceneBuilder.FRAME);
		Assert.False(skid.isPlaying);

		// The race ends with the key of the last turn held.
		Game.Drive();
		Game.Wait(6);
		Assert.True(Game.Active("2D UI/ResultPannel"));
		// Reaching the result must stop the skid sound as well.
		Assert.False(skid.isPlaying);
	}

	[Fact]
	public void SpeedGaugeFollowsTheCarShowsPercentAndHidesAtFinish()
	{
		Game.Start();
		StartRace();
		Game.Wait(1 + 3);
		// The speed panel is placed on the car's UIPivot, so the two positions match.
		Assert.Equal(Game.Get("Player/UIPivot").position, Game.Get("3D UI/CarPannel").position);
		Assert.Equal(Game.Car.kMaxVelocity, Game.Car.kCurrentVelocity);
		// After 4 s the car is at top speed, which the gauge shows as 100%.
		Assert.Equal("100%", Game.Text("3D UI/CarPannel/VelocityGauge/Label"));
		Assert.True(Game.Active("3D UI/CarPannel/VelocityGauge"));

		Game.Drive();
		Assert.False(Game.Active("3D UI/CarPannel/VelocityGauge"));
	}
}
