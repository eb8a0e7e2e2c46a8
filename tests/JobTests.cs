/*
 * Plays whole sessions through Game: one start from a saved session, then a finished race and a
 * fallen race, each checked against the prefs, coins, result labels and leaderboard score it
 * leaves behind.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class JobTests
{
	[Fact]
	public void StartLoadsSavedCarAndCourseThenShowsTapToPlay()
	{
		Game.Start(false, () =>
		{
			// These run before SceneBuilder.Build, so startup reads them as a prior session's
			// picks: car index 2 and course index 1.
			ObscuredPrefs.SetBool(StrDef.UPDATE_EXTREME, true);
			ObscuredPrefs.SetBool(StrDef.UPDATE_2015_09_13, true);
			ObscuredPrefs.SetInt(StrDef.MY_SELECT_CAR, 2);
			ObscuredPrefs.SetInt(StrDef.MY_SELECT_TRACK, 1);
		});
		Assert.Equal(21, DB.kCarInfoList.Count);
		Assert.Equal(40, DB.kTrackInfoList.Count);
		// Top speed is the car's maxSpeedLevel times 0.1, as MenuTests checks, so 0.5 shows that
		// car 2's data was applied.
		Assert.Equal(0.5f, Game.Car.kMaxVelocity, 4);
		Assert.Equal(1, Game.Stage.kSelectTrack);
		Assert.Equal(10.0f, Game.Stage.kTotalTrackSize);
		Assert.Equal(Game.Stage.kStartTrack.transform, Game.Car.kCurrentTrack);
		Assert.Equal("Tap to play", Game.Text("2D UI/TitlePannel/TapToPlay"));
		Assert.True(Game.Active("2D UI/TitlePannel/TapToPlay"));
	}

	[Fact]
	public void RaceToTheFinishPaysRewardsAndOpensNextCourse()
	{
		Game.Start();
		Game.Race();
		Game.Wait(6);
		Assert.True(Game.Active("2D UI/ResultPannel"));
		float lap = Game.Stage.kTimeLab;
		Assert.Equal(StringUtil.FloatToTime(lap), Game.Text("2D UI/ResultPannel/Record/MyTimeLab"));
		Assert.Equal(1, ObscuredPrefs.GetInt("Track_02"));
		Assert.True(Game.Active("2D UI/InGamePannel/MainMenu/Track/Label"));
		Assert.Equal(lap, ObscuredPrefs.GetFloat("Track_01BestTime"));
		Assert.Equal("D-Class 1", ObscuredPrefs.GetString("Track_01BestCar"));
		int stars = ObscuredPrefs.GetInt("Track_01Mission");
		Assert.True(stars >= 1);
		// A first clear pays drive 50, finish 100, best 500 and 1000 per mission star; two stars
		// give 2650.
		Assert.Equal(50 + 100 + 500 + stars * 1000, Game.Coins);
		Assert.Equal("+" + Game.Coins, Game.Text("2D UI/ResultPannel/ResultReward/TotalReward"));
		Assert.Equal((long)(lap * 1000.0f), GooglePlayManager.Instance.GetLeaderBoard("TRACK_01").Scores[0]);
	}

	[Fact]
	public void RaceThatFallsHasNoLapTimeAndNoFinishReward()
	{
		Game.Start();
		Game.Race(false);
		Game.Wait(6);
		Assert.True(Game.Car.kIsFallen);
		// With no steering the car falls, so no lap time is shown and the pay is only 40 coins,
		// with no finish reward.
		Assert.Equal("--:--:--", Game.Text("2D UI/ResultPannel/Record/MyTimeLab"));
		Assert.Equal(40, Game.Coins);
	}
}
