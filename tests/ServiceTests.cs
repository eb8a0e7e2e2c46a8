/*
 * Drives the game end to end through the Game helper to check purchases, ads, replay recording,
 * the cloud dialog, world ranks and a one-time save patch. Each test calls Game.Start, sometimes
 * passing a callback that writes ObscuredPrefs before start-up logic reads them. It then taps,
 * drags and waits, and asserts on active objects, label text, coins and prefs. Ad tests hook a
 * counter to Chartboost's static didDisplayInterstitial event and remove it in finally, so later
 * tests are not counted.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	/// <summary>Unpaid: nothing granted and the block lifts; paid: the bundle's coins and the no-ad state.</summary>
	[Fact]
	public void PurchasesGrantOnlyWhenPaid()
	{
		Game.Start();
		Game.Tap("2D UI", "OpenGaragePannel");
		Game.Wait(1);
		Game.Drag("2D UI/GaragePannel/Scroll View", 0.0f);
		// Coins are read after the scroll drag, so only the two Buy taps can change the value that
		// is compared.
		int coins = Game.Coins;

		Game.Tap("2D UI/GaragePannel", "Buy");
		Assert.Equal(coins, Game.Coins);
		Assert.True(Game.Active("2D UI/Block"));
		// Block is active right after the unpaid tap and is expected to be gone after this 1.5
		// wait, before the paid attempt.
		Game.Wait(1.5f);
		Assert.False(Game.Active("2D UI/Block"));

		UnityEngine.Purchasing.StandardPurchasingModule.PayNextPurchase();
		Game.Tap("2D UI/GaragePannel", "Buy");
		// The 30000 is measured from coins saved before the unpaid tap, so this also shows the
		// unpaid attempt added nothing.
		Assert.Equal(coins + 30000, Game.Coins);

		Game.Wait(1);
		Game.Tap("2D UI", "OpenSettingPannel");
		Game.Wait(1);
		Assert.True(Game.Active("2D UI/SettingPannel/NoAD"));
		UnityEngine.Purchasing.StandardPurchasingModule.PayNextPurchase();
		// buyNoAD is called on IAPManager itself rather than through the NoAD button, and success
		// is checked three ways: saved pref, AdsManager flag and hidden button.
		Game.Tap("IAPManager", "buyNoAD");
		Assert.Equal(1, ObscuredPrefs.GetInt(StrDef.SETTING_NO_AD));
		Assert.True(AdsManager.instance.mIsRemoveAD);
		Assert.False(Game.Active("2D UI/SettingPannel/NoAD"));
	}

	/// <summary>A race ends with an interstitial, and without the ad charge no reward button.</summary>
	[Fact]
	public void RaceShowsInterstitialAndNoRewardButtonWithoutCharge()
	{
		int shown = 0;
		// The lambda closes over shown, so the count covers only interstitials displayed while
		// this handler is attached.
		System.Action<ChartboostSDK.CBLocation> count = _location => shown++;
		ChartboostSDK.Chartboost.didDisplayInterstitial += count;
		try
		{
			Game.Start();
			Game.Race();
			Game.Wait(2);
			Assert.Equal(1, shown);
			Assert.True(Game.Active("2D UI/ResultPannel"));
			Assert.False(Game.Active("2D UI/ResultPannel/RewardAD"));
		}
		finally
		{
			ChartboostSDK.Chartboost.didDisplayInterstitial -= count;
		}
	}

	/// <summary>No-ad shows no interstitial; a charged reward video pays 2000, resets the charge and hides its button.</summary>
	[Fact]
	public void NoAdSkipsInterstitialAndChargedRewardVideoPays()
	{
		int shown = 0;
		System.Action<ChartboostSDK.CBLocation> count = _location => shown++;
		ChartboostSDK.Chartboost.didDisplayInterstitial += count;
		try
		{
			Game.Start(false, () =>
			{
				ObscuredPrefs.SetInt(StrDef.SETTING_NO_AD, 1);
				// The previous test sets neither pref and RewardAD stays hidden, so this seeded
				// 200 is what has the reward button showing at race end.
				ObscuredPrefs.SetFloat(StrDef.MY_AD_TIME, 200.0f);
			});
			Game.Race();
			Game.Wait(2);
			Assert.Equal(0, shown);
			Assert.True(Game.Active("2D UI/ResultPannel/RewardAD"));

			int coins = Game.Coins;
			Game.Tap("AdsManager", "ShowRewardAD");
			Assert.Equal(coins + 2000, Game.Coins);
			// Under 0.1 means the charge was reset to about zero, not merely lowered.
			Assert.True(Game.Stage.kAdChargeTime < 0.1f);
			Assert.False(Game.Active("2D UI/ResultPannel/RewardAD"));
		}
		finally
		{
			ChartboostSDK.Chartboost.didDisplayInterstitial -= count;
		}
	}

	/// <summary>Recording replays the last race from the start to the finish, then shows the result again and grants nothing.</summary>
	[Fact]
	public void RecordReplaysLastRaceToTheFinishWithoutGrantingAgain()
	{
		Game.Start();
		Game.Race();
		Game.Wait(6);
		// Lap text and coins from the real race are the baseline the replay must reproduce without
		// adding coins.
		string lap = Game.Text("2D UI/ResultPannel/Record/MyTimeLab");
		int coins = Game.Coins;

		Game.Tap("StageManager", "RecordStart");
		Assert.True(Everyplay.IsRecording());
		Assert.True(Game.Stage.kIsRecord && Game.Stage.kIsPlay);
		Assert.True(Game.Active("2D UI/InGamePannel/Stop"));
		// Distance under 1 shows the replay restarted the car at the start, not at the finish.
		Assert.True(Game.Car.kDriveDistance < 1.0f);

		// The loop ends as soon as kIsRecord clears, and stops after at most 3600 frame waits so
		// that a replay which never ends fails on kIsFinish instead of hanging.
		for (int i = 0; i < 30 * 120 && Game.Stage.kIsRecord; i++) Game.Wait(SceneBuilder.FRAME);
		Assert.True(Game.Car.kIsFinish);
		Assert.False(Everyplay.IsRecording());
		Assert.True(Everyplay.SharingModalShown);
		Assert.False(Game.Active("2D UI/InGamePannel/Stop"));
		Game.Wait(6);
		Assert.True(Game.Active("2D UI/ResultPannel"));
		Assert.Equal(lap, Game.Text("2D UI/ResultPannel/Record/MyTimeLab"));
		Assert.Equal(coins, Game.Coins);
	}

	/// <summary>The Stop button ends a replay midway the same way.</summary>
	[Fact]
	public void RecordStopEndsReplayMidway()
	{
		Game.Start();
		Game.Race();
		Game.Wait(6);
		int coins = Game.Coins;

		Game.Tap("StageManager", "RecordStart");
		Game.Wait(20);
		// After 20 waits into the replay the skid sound should be playing, so the final check
		// shows RecordStop silenced it.
		AudioSource skid = Game.Get("Sound/SkidEffect").GetComponent<AudioSource>();
		Assert.True(skid.isPlaying);
		Game.Tap("StageManager", "RecordStop");
		// Distance is saved right after stopping, and the equality two waits later shows the car
		// no longer moves.
		float distance = Game.Car.kDriveDistance;
		Assert.False(Game.Stage.kIsRecord || Game.Stage.kIsPlay);
		Assert.False(Everyplay.IsRecording());
		Assert.True(Everyplay.SharingModalShown);
		Assert.False(Game.Active("2D UI/InGamePannel/Stop"));
		Game.Wait(2);
		Assert.Equal(distance, Game.Car.kDriveDistance);
		Assert.True(Game.Active("2D UI/ResultPannel"));
		Assert.Equal(coins, Game.Coins);
		Assert.False(skid.isPlaying);
	}

	/// <summary>Upload, download (twice) and network views of the cloud dialog, and closing it.</summary>
	[Fact]
	public void CloudDialogSwitchesItsViews()
	{
		Game.Start();
		Game.Tap("2D UI", "OpenUploadToCloud");
		Assert.True(Game.Active("2D UI/MessagePanel/Upload/Content"));
		Assert.False(Game.Active("2D UI/MessagePanel/Upload/Complete"));
		Game.Tap("2D UI/MessagePanel", "UploadToCloudSuccess");
		Assert.False(Game.Active("2D UI/MessagePanel/Upload/Content"));
		Assert.True(Game.Active("2D UI/MessagePanel/Upload/Complete"));
		Assert.True(Game.Active("2D UI/MessagePanel/Upload/OkButton"));

		Game.Tap("2D UI", "OpenDownloadFromCloud");
		Assert.False(Game.Active("2D UI/MessagePanel/Upload"));
		// Dashed placeholders stand in for every value before any download success.
		Assert.Equal("--/--/---- --:--:--", Game.Text("2D UI/MessagePanel/Download/SaveTime"));
		Assert.Equal("----", Game.Text("2D UI/MessagePanel/Download/Coin"));
		Assert.Equal("--", Game.Text("2D UI/MessagePanel/Download/OpenCourse"));
		Assert.Equal("--", Game.Text("2D UI/MessagePanel/Download/OpenCar"));
		Assert.False(Game.Active("2D UI/MessagePanel/Download/OkButton"));
		Game.Tap("2D UI/MessagePanel", "DownloadFromCloudSuccess");
		foreach (string label in new[] { "Content", "SaveTime", "Coin", "OpenCourse", "OpenCar" })
		{
			Assert.False(Game.Active("2D UI/MessagePanel/Download/" + label));
		}
		Assert.True(Game.Active("2D UI/MessagePanel/Download/Complete"));
		Assert.True(Game.Active("2D UI/MessagePanel/Download/OkButton"));
		// Reopening brings back the labels that the success view hid, so the dialog resets on each
		// open.
		Game.Tap("2D UI", "OpenDownloadFromCloud");
		foreach (string label in new[] { "SaveTime", "Coin", "OpenCourse", "OpenCar" })
		{
			Assert.True(Game.Active("2D UI/MessagePanel/Download/" + label));
		}

		Game.Tap("2D UI", "OpenNetworkProblem");
		Assert.True(Game.Active("2D UI/MessagePanel/Network"));
		// The network view replaces both the upload and the download views, not just the last one
		// opened.
		Assert.False(Game.Active("2D UI/MessagePanel/Download") || Game.Active("2D UI/MessagePanel/Upload"));
		Game.Tap("2D UI/MessagePanel", "ClosePanel");
		Assert.False(Game.Active("2D UI/MessagePanel"));
	}

	/// <summary>
	/// A rank reload after a finished race saves the rank and shows it on the result and the course
	/// panel; the next course's race, answered a frame later, gets that course's own rank.
	/// </summary>
	[Fact]
	public void ReloadRankShowsWorldRankOnResultAndCoursePanel()
	{
		const string RANK = "2D UI/ResultPannel/Record/MyWorldRank";
		// {0} is the course item index, 0 for the first course and 1 for the next.
		const string ITEM = "2D UI/TrackPannel/Scroll View/UIGrid/Item {0}/itemgroup/TrackRecord/WorldRank/MyWorldRank";
		Game.Start();
		Game.Race();
		Game.Wait(2);
		Assert.Equal("-", Game.Text(RANK));

		Game.Tap("2D UI/ResultPannel", "ReloadRank");
		// The rank is saved under WorldRank plus the course index at once, while the label only
		// updates after the following wait.
		Assert.Equal(1, ObscuredPrefs.GetInt("WorldRank0"));
		Game.Wait(1);
		Assert.Equal("1", Game.Text(RANK));

		Game.Tap("2D UI", "OpenTrackPannel");
		Assert.Equal("1", Game.Text(string.Format(ITEM, 0)));
		Game.Wait(1);
		// A -200 drag moves the track list to the next course before Select, and the 1.5 wait lets
		// the switch finish before racing.
		Game.Drag("2D UI/TrackPannel/Scroll View", -200);
		Game.Tap("2D UI/TrackPannel", "Select");
		Game.Wait(1.5f);
		Game.Race();
		Game.Wait(2);
		// This course writes WorldRank1, leaving the first course's WorldRank0 key separate.
		Assert.Equal(1, ObscuredPrefs.GetInt("WorldRank1"));
		Assert.Equal("1", Game.Text(RANK));

		Game.Tap("2D UI", "OpenTrackPannel");
		Assert.Equal("1", Game.Text(string.Format(ITEM, 1)));
	}

	/// <summary>The save patch opens the course after a cleared EXTREME course and resets the car, once.</summary>
	[Fact]
	public void SavePatchRunsOnlyOnce()
	{
		System.Action save = () =>
		{
			ObscuredPrefs.SetInt("Track_35Mission", 1);
			ObscuredPrefs.SetInt("Car_02", 1);
			ObscuredPrefs.SetInt(StrDef.MY_SELECT_CAR, 1);
		};
		Game.Start(false, save);
		// The patch opened Track_36 after the cleared Track_35 mission, set UPDATE_EXTREME and put
		// the selected car back to 0.
		Assert.Equal(1, ObscuredPrefs.GetInt("Track_36"));
		Assert.True(ObscuredPrefs.GetBool(StrDef.UPDATE_EXTREME, false));
		Assert.Equal(0, Game.Stage.kSelectCar);

		Game.Start(false, () =>
		{
			save();
			ObscuredPrefs.SetBool(StrDef.UPDATE_EXTREME, true);
			ObscuredPrefs.SetBool(StrDef.UPDATE_2015_09_13, true);
		});
		// Track_36 reads 0 although the first start set it to 1, so prefs from the first start did
		// not carry over. With both flags preset, the patch is skipped and car 1 stays selected.
		Assert.Equal(0, ObscuredPrefs.GetInt("Track_36"));
		Assert.Equal(1, Game.Stage.kSelectCar);
	}
}
