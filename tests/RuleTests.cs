/*
 * Checks the game's rules apart from how the menus look: how car and course data are parsed, how
 * lap times print, what a race pays, how the coin balance stops at zero, how long the touch guide
 * shows and how the garage badge counts. The data test builds its own XML assets and calls DB.Load
 * directly; the rest play through Game.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// One car record with every field filled in; only the class text varies.
	/// </summary>
	static string CarXml(string _class)
	{
		return "<Data><ID>0</ID><Name>n</Name><MaxSpeed>1</MaxSpeed><MinSpeed>1</MinSpeed><Acceleration>1</Acceleration>"
			+ "<Break>1</Break><Curve>1</Curve><Price>0</Price><Class>" + _class + "</Class><Prefab>Car_01</Prefab><Sprite>s</Sprite></Data>";
	}

	/// <summary>
	/// _open is pasted in as raw XML, so an empty string leaves the OpenTrack element out.
	/// </summary>
	static string TrackXml(string _level, string _open, int _ambient)
	{
		return "<Data><ID>0</ID><Name>n</Name><SkyBox>k</SkyBox><AmbientRed>" + _ambient + "</AmbientRed><AmbientGreen>0</AmbientGreen>"
			+ "<AmbientBlue>0</AmbientBlue><Prefab>Track_01</Prefab><Level>" + _level + "</Level>" + _open
			+ "<Sprite>s</Sprite><Mission1>1</Mission1><Mission2>1</Mission2><Mission3>1</Mission3><Mission4>1</Mission4></Data>";
	}

	/// <summary>Class and level texts map exactly (unmatched ones fall to S / Easy), OpenTrack is optional, ambient is /255.</summary>
	[Fact]
	public void DataLoadMapsClassesLevelsOpenTrackAndAmbient()
	{
		// No scene is built here; DB.Load is called directly on the two assets added below.
		EngineHost.Clear();
		string[] classes = { "X", "s", "S", "A", "B", "C", "D" };
		string cars = "<Car>";
		foreach (string c in classes) cars += CarXml(c);
		string[] levels = { "EXTREME", "Extreme", "Medium", "Hard", "VeryHard" };
		string tracks = "<Track>" + TrackXml("Easy", "", 255);
		foreach (string l in levels) tracks += TrackXml(l, "<OpenTrack>Track_02</OpenTrack>", 0);
		EngineHost.AddAsset("Data/Car", new TextAsset(cars + "</Car>"));
		EngineHost.AddAsset("Data/Track", new TextAsset(tracks + "</Track>"));
		// The lists are emptied first so that they hold exactly the records parsed here.
		DB.kCarInfoList.Clear();
		DB.kTrackInfoList.Clear();
		DB.Load();

		// "X" and lower-case "s" both fall to S, as the real "S" does.
		DB.CarClass[] expected = { DB.CarClass.S, DB.CarClass.S, DB.CarClass.S, DB.CarClass.A, DB.CarClass.B, DB.CarClass.C, DB.CarClass.D };
		Assert.Equal(expected, DB.kCarInfoList.ConvertAll(c => c.classLevel).ToArray());
		// "EXTREME" in capitals is unmatched and falls to Easy; only "Extreme" maps to Extreme.
		DB.DriveLevel[] expectedLevels = { DB.DriveLevel.Easy, DB.DriveLevel.Extreme, DB.DriveLevel.Easy, DB.DriveLevel.Medium, DB.DriveLevel.Hard, DB.DriveLevel.VeryHard };
		Assert.Equal(expectedLevels, DB.kTrackInfoList.ConvertAll(t => t.driveLevel).ToArray());
		Assert.Null(DB.kTrackInfoList[0].openTrack);
		Assert.Equal("Track_02", DB.kTrackInfoList[1].openTrack);
		// An ambient value of 255 divided by 255 gives 1.0.
		Assert.Equal(1.0f, DB.kTrackInfoList[0].ambientRed);
		Assert.Equal(0.0f, DB.kTrackInfoList[0].ambientGreen);
	}

	/// <summary>Lap times read m:ss:mmm with unpadded minutes.</summary>
	[Fact]
	public void FloatToTimePadsSecondsAndMilliseconds()
	{
		// 83.25 s is 1 minute, 23 s and 250 ms: minutes unpadded, seconds in two digits,
		// milliseconds in three.
		Assert.Equal("1:23:250", StringUtil.FloatToTime(83.25f));
		Assert.Equal("0:05:500", StringUtil.FloatToTime(5.5f));
		Assert.Equal("12:00:000", StringUtil.FloatToTime(720.0f));
	}

	/// <summary>A replay of a finished course pays drive and finish only: no best reward unless faster, no stars already earned.</summary>
	[Fact]
	public void ReplayedCoursePaysOnlyDriveAndFinish()
	{
		Game.Start();
		Game.Race();
		Game.Wait(6);
		int coins = Game.Coins;
		int stars = ObscuredPrefs.GetInt("Track_01Mission");
		float best = ObscuredPrefs.GetFloat("Track_01BestTime");

		Game.Race();
		Game.Wait(6);
		// The sums below depend on the replay not beating the first lap; a faster replay would
		// earn the best reward.
		Assert.True(Game.Stage.kTimeLab >= best, "the replayed lap was faster");
		Assert.Equal(best, ObscuredPrefs.GetFloat("Track_01BestTime"));
		Assert.Equal(stars, ObscuredPrefs.GetInt("Track_01Mission"));
		// Drive 50 plus finish 100 gives 150, with no best reward and no mission reward.
		Assert.Equal(coins + 50 + 100, Game.Coins);
		Assert.Equal("+150", Game.Text("2D UI/ResultPannel/ResultReward/TotalReward"));
		Assert.Equal(Color.yellow, Game.Get("2D UI/ResultPannel/ResultReward/FinishReward").GetComponent<UILabel>().color);
		Assert.NotEqual(Color.yellow, Game.Get("2D UI/ResultPannel/ResultReward/BestReward").GetComponent<UILabel>().color);
		Assert.NotEqual(Color.yellow, Game.Get("2D UI/ResultPannel/ResultReward/MissionReward").GetComponent<UILabel>().color);
	}

	/// <summary>An extreme course pays drive, finish and best rewards twice (mission stars once) and lights the extreme line.</summary>
	[Fact]
	public void ExtremeCoursePaysExtraRewards()
	{
		Game.Start(false, () =>
		{
			ObscuredPrefs.SetInt("Track_36", 1);
			ObscuredPrefs.SetInt("SelectTrack", 35);
		});
		Game.Race();
		string extreme = "2D UI/ResultPannel/ResultReward/ExtremeReward";
		// Before the result, the extreme line is not lit.
		Assert.NotEqual(Color.yellow, Game.Get(extreme).GetComponent<UILabel>().color);
		Game.Wait(6);
		int stars = ObscuredPrefs.GetInt("Track_36Mission");
		Assert.True(stars >= 1);
		// Drive, finish and best are doubled but mission stars are not; with one star, 100 + 200 +
		// 1000 + 1000 = 2300.
		int total = 2 * 50 + 2 * 100 + 2 * 500 + stars * 1000;
		Assert.Equal(total, Game.Coins);
		Assert.Equal("+" + total, Game.Text("2D UI/ResultPannel/ResultReward/TotalReward"));
		Assert.Equal(Color.yellow, Game.Get(extreme).GetComponent<UILabel>().color);
	}

	/// <summary>Spending more than the balance leaves 0 coins, and the money label never counts below 0.</summary>
	[Fact]
	public void MoneyNeverGoesBelowZero()
	{
		Game.Start(false, () => ObscuredPrefs.SetInt(StrDef.MY_COIN, 300));
		Game.Tap("2D UI", "OpenInGamePannel");
		// 300 - 500 would be -200; the balance is stored as 0 instead.
		Game.Stage.SetAddMoney(-500);
		Assert.Equal(0, Game.Coins);
		// For 40 frames the money label must never show a value below 0, and it ends at 0.
		for (int i = 0; i < 40; i++)
		{
			Game.Wait(SceneBuilder.FRAME);
			Assert.True(int.Parse(Game.Text("2D UI/InGamePannel/PlayInfomation/Money")) >= 0);
		}
		Assert.Equal("0", Game.Text("2D UI/InGamePannel/PlayInfomation/Money"));
	}

	/// <summary>The touch guide shows while fewer than three races were started, and the count stops at 3.</summary>
	[Fact]
	public void TouchGuideShowsForTheFirstThreeRacesOnly()
	{
		Game.Start();
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", "ReadyToStart");
		Assert.True(Game.Active("2D UI/InGamePannel/LeftTouchLabel"));
		// The count starts at 0 and each ReadyToStart adds one: 0 becomes 1 here, and 2 becomes 3
		// below.
		Assert.Equal(1, PlayerPrefs.GetInt("GamePlayCount"));

		Game.Start(false, () => PlayerPrefs.SetInt("GamePlayCount", 2));
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", "ReadyToStart");
		Assert.True(Game.Active("2D UI/InGamePannel/LeftTouchLabel"));
		Assert.Equal(3, PlayerPrefs.GetInt("GamePlayCount"));

		Game.Start(false, () => PlayerPrefs.SetInt("GamePlayCount", 3));
		Game.Tap("2D UI", "OpenInGamePannel");
		Game.Tap("2D UI", "ReadyToStart");
		// At 3 the guide stays hidden and the count is not raised to 4.
		Assert.False(Game.Active("2D UI/InGamePannel/LeftTouchLabel"));
		Assert.Equal(3, PlayerPrefs.GetInt("GamePlayCount"));
	}

	/// <summary>The garage badge counts affordable unowned cars of open classes: C cars wait until all D cars are owned.</summary>
	[Fact]
	public void NewCarBadgeCountsAffordableCarsOfOpenClasses()
	{
		string badge = "2D UI/InGamePannel/MainMenu/Garage/Notice";
		Game.Start(false, () => ObscuredPrefs.SetInt(StrDef.MY_COIN, 2500));
		Game.Tap("2D UI", "OpenInGamePannel");
		Assert.True(Game.Active(badge));
		// 2500 coins afford two of the unowned cars in open classes.
		Assert.Equal("2", Game.Text(badge + "/Label"));

		Game.Start(false, () => ObscuredPrefs.SetInt(StrDef.MY_COIN, 10000));
		Game.Tap("2D UI", "OpenInGamePannel");
		// At 10000 the count is 4, matching the four unowned D cars Car_02 to Car_05.
		Assert.Equal("4", Game.Text(badge + "/Label"));
	}
}
