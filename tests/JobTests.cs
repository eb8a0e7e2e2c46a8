using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class JobTests
{
	[Fact]
	public void StartLoadsSavedCarAndCourseThenShowsTapToPlay()
	{
		Game.Start();
		Assert.Equal(21, DB.kCarInfoList.Count);
		Assert.Equal(40, DB.kTrackInfoList.Count);
		Assert.True(Game.Stage.kIsInitialCar && Game.Stage.kIsInitialTrack);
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
		int stars = ObscuredPrefs.GetInt("Track_01Mission");
		Assert.True(stars >= 1);
		Assert.Equal(50 + 100 + 500 + stars * 1000, Game.Coins);
		Assert.Equal("+" + Game.Coins, Game.Text("2D UI/ResultPannel/ResultReward/TotalReward"));
	}

	[Fact]
	public void RaceThatFallsHasNoLapTimeAndNoFinishReward()
	{
		Game.Start();
		Game.Race(false);
		Game.Wait(6);
		Assert.True(Game.Car.kIsFallen);
		Assert.Equal("--:--:--", Game.Text("2D UI/ResultPannel/Record/MyTimeLab"));
		Assert.Equal(40, Game.Coins);
	}
}
