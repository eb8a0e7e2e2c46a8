/*
 * Drives the end-of-run result screen: lap and best times, world rank, mission stars and an
 * animated coin total. ReadyToStart clears the previous run's state, then ToDisplay fills the
 * labels and, unless kIsRecordResult is set, Bonus computes and grants the rewards, queuing one
 * amount per earned category in mRewardList. Enter slides the panel in and then starts the
 * RewardEffect chain, which each second raises the target total by the next queued amount while
 * Update lerps the shown total toward it. Leave slides the panel out, stops the chain and hides
 * the object. Delays count unscaled time, so Time.timeScale does not affect them.
 */
using UnityEngine;
using System;
using DocsPin;

using System.Collections;
using System.Collections.Generic;
using System.Text;

using CodeStage.AntiCheat.ObscuredTypes;

public class ResultPannel : MonoBehaviour {

	/// <summary>
	/// Greyed in ToDisplay when StagePlayManager reports recording as not enabled.
	/// </summary>
	private UIButton mRecordStartButton;

	private UILabel mMyBestTimeLabLabel;
	private UILabel mMyTimeLabLabel;
	private UILabel mTrackNameLabel;
	private UILabel mWorldRankLabel;

    

    /// <summary>
    /// Per-category reward labels; RewardEffect turns each one yellow on black as its amount is
    /// counted up, and ReadyToStart turns them back to black on white.
    /// </summary>
    private UILabel mMyDriveRewardLabel;
    private UILabel mMyFinishRewardLabel;
    private UILabel mMyBestRewardLabel;
    private UILabel mMyMissionRewardLabel;
    private UILabel mMyExtremeRewardLabel;
    private UILabel mTotalRewardLabel;

    /// <summary>
    /// Set by Bonus in the same order it appends to mRewardList (drive, finish, best, mission,
    /// extreme), so the n-th RewardEffect call highlights the label of the n-th queued amount.
    /// </summary>
    private bool mDriveRewardBlink = false;
    private bool mFinishRewardBlink = false;
    private bool mBestRewardBlink = false;
    private bool mMissionRewardBlink = false;
    private bool mExtremeRewardBlink = false;

    /// <summary>
    /// Counter animation state: mOldAddMoney is the total before the current step, mNewAddMoney the
    /// total after it, and mCurAddMoney the value shown in between.
    /// </summary>
    private int mCurAddMoney = 0;
    private int mOldAddMoney = 0;
    private int mNewAddMoney = 0;

    /// <summary>
    /// Rewarded-ad button root, shown by ToDisplay only when an ad is ready and enough charge time
    /// has built up.
    /// </summary>
    private GameObject mRewardAD = null;

    /// <summary>
    /// Reward amounts queued by Bonus in display order; RewardEffect consumes them one per call,
    /// using mRewardEffectCount as the read index.
    /// </summary>
    List<int> mRewardList = new List<int>();

    /// <summary>
    /// Reused by BestLabTime to build the best-time text without a new builder each time.
    /// </summary>
    private StringBuilder                   mResultPannelString = new StringBuilder();

    private UISprite mStarSpr0 = null;
    private UISprite mStarSpr1 = null;
    private UISprite mStarSpr2 = null;
    private UISprite mStarSpr3 = null;
    private UISprite mStarSpr4 = null;

    /// <summary>
    /// Cleared by Leave so that a pending RewardEffect call stops the chain; ReadyToStart sets it
    /// again for the next run.
    /// </summary>
    private bool mIsRewardDisplay = true;

    private Transform mMissionStar0;
    private Transform mMissionStar1;
    private Transform mMissionStar2;
    private Transform mMissionStar3;
    private Transform mMissionStar4;

    /// <summary>
    /// Seconds of unscaled time since the current counter step began; AddRewardUpdate divides it by
    /// 0.8 to get the lerp factor.
    /// </summary>
    private float mCurAddEffectTime = 0;

    private int mRewardEffectCount = 0;


    #region  외부함수 
    /// <summary>
    /// Caches the labels and star transforms by hierarchy path, so these child names must exist in
    /// the prefab. The star tweens are disabled here so that only the stars Bonus newly awards play
    /// their animation.
    /// </summary>
    void Awake()
    {
        mTrackNameLabel                 = this.transform.Find("Record/TrackName").GetComponent<UILabel>();
		mRecordStartButton              = this.transform.Find("Menu/Record").GetComponent<UIButton>();

		mMyBestTimeLabLabel             = this.transform.Find("Record/MyBestTimeLab").GetComponent<UILabel>();
		mMyTimeLabLabel                 = this.transform.Find("Record/MyTimeLab").GetComponent<UILabel>();
        mWorldRankLabel                 = this.transform.Find("Record/MyWorldRank").GetComponent<UILabel>();

        this.mMyDriveRewardLabel        = this.transform.Find("ResultReward/DriveReward").GetComponent<UILabel>();
        this.mMyFinishRewardLabel       = this.transform.Find("ResultReward/FinishReward").GetComponent<UILabel>();
        this.mMyBestRewardLabel         = this.transform.Find("ResultReward/BestReward").GetComponent<UILabel>();
        this.mMyMissionRewardLabel      = this.transform.Find("ResultReward/MissionReward").GetComponent<UILabel>();
        this.mMyExtremeRewardLabel      = this.transform.Find("ResultReward/ExtremeReward").GetComponent<UILabel>();
        this.mTotalRewardLabel          = this.transform.Find("ResultReward/TotalReward").GetComponent<UILabel>();

        this.mMissionStar0 = this.transform.Find("Mission/Star0");
        this.mMissionStar0.transform.Find("Front").GetComponent<TweenScale>().enabled = false;
        this.mMissionStar0.transform.Find("Front").GetComponent<TweenRotation>().enabled = false;

        this.mMissionStar1 = this.transform.Find("Mission/Star1");
        this.mMissionStar1.transform.Find("Front").GetComponent<TweenScale>().enabled = false;
        this.mMissionStar1.transform.Find("Front").GetComponent<TweenRotation>().enabled = false;

        this.mMissionStar2 = this.transform.Find("Mission/Star2");
        this.mMissionStar2.transform.Find("Front").GetComponent<TweenScale>().enabled = false;
        this.mMissionStar2.transform.Find("Front").GetComponent<TweenRotation>().enabled = false;

        this.mMissionStar3 = this.transform.Find("Mission/Star3");
        this.mMissionStar3.transform.Find("Front").GetComponent<TweenScale>().enabled = false;
        this.mMissionStar3.transform.Find("Front").GetComponent<TweenRotation>().enabled = false;

        this.mMissionStar4 = this.transform.Find("Mission/Star4");
        this.mMissionStar4.transform.Find("Front").GetComponent<TweenScale>().enabled = false;
        this.mMissionStar4.transform.Find("Front").GetComponent<TweenRotation>().enabled = false;

        this.mStarSpr0 = this.mMissionStar0.Find("Front").GetComponent<UISprite>();
        this.mStarSpr1 = this.mMissionStar1.Find("Front").GetComponent<UISprite>();
        this.mStarSpr2 = this.mMissionStar2.Find("Front").GetComponent<UISprite>();
        this.mStarSpr3 = this.mMissionStar3.Find("Front").GetComponent<UISprite>();
        this.mStarSpr4 = this.mMissionStar4.Find("Front").GetComponent<UISprite>();

        this.mRewardAD = this.transform.Find("RewardAD").gameObject;
    }

    /// <summary>
    /// Replaces the ad and rating texts with entries from the GameData table when that table is
    /// found; otherwise the prefab's own texts stay.
    /// </summary>
    void Start () {
        DocsData GameData = DocsPin.DocsRoot.findData("GameData");
        if (GameData != null) {
            this.transform.Find("RewardAD/BESTRewad_txt").GetComponent<UILabel>().text = GameData.get<String>("BAR.EARNCOIN","content");
            this.transform.Find("Like/Txt").GetComponent<UILabel>().text = GameData.get<String>("BAR.RATEUS","content");
        }

	}

	/// <summary>
	/// Both refreshes run every frame: the rank is re-read from prefs so a rank stored after upload
	/// appears without reopening the panel.
	/// </summary>
	void Update () {
		WorldRankUpdate();
		AddRewardUpdate();
	}
	#endregion

	public void HideAdButton() {
		this.mRewardAD.SetActive(false);
	}

    /// <summary>
    /// Runs only while a counter step is unfinished. Mathf.Lerp clamps its factor at 1, so after
    /// 0.8 s the shown value equals mNewAddMoney and the step stops. Example: old 0, new 100, 0.4 s
    /// in gives factor 0.5 and "+50"; the int cast truncates fractional values.
    /// </summary>
    private void AddRewardUpdate() {
        if (this.mCurAddMoney != this.mNewAddMoney) {
            this.mCurAddEffectTime += Time.unscaledDeltaTime;
            this.mCurAddMoney = (int)Mathf.Lerp(this.mOldAddMoney, this.mNewAddMoney, this.mCurAddEffectTime / 0.8f);
            this.mTotalRewardLabel.text = "+" + this.mCurAddMoney;
        }
    }

    /// <summary>
    /// GetInt returns 0 when no rank is stored for this track UID, which is shown as "-".
    /// </summary>
    private void WorldRankUpdate() {
		int UID = DB.kTrackInfoList[StagePlayManager.Instance.kSelectTrack].UID;
		int Rank = ObscuredPrefs.GetInt(StrDef.TRACK_BEST_TIME_WORLD_RANK+UID);
		if (Rank == 0) {
			this.mWorldRankLabel.text = "-";
		} else {
			this.mWorldRankLabel.text = Rank.ToString();
		}
	}

	/// <summary>
	/// Fills the screen for the current track and run. Bonus runs before TimeLabTime and
	/// BestLabTime, so the best time shown already includes a record just set, and
	/// kCurrentTrackSize is reset to zero only after Bonus has read it.
	/// </summary>
	public void ToDisplay() {
        DB.TrackInfo trackInfo = DB.kTrackInfoList [StagePlayManager.Instance.kSelectTrack];
		
		DocsData GameData = DocsPin.DocsRoot.findData("GameData");
		if (GameData != null) {
			// The GameData keys are 1-based: kSelectTrack 0 reads "TRACK.1".
			int index = StagePlayManager.Instance.kSelectTrack + 1;
			this.mTrackNameLabel.text = GameData.get<String>("TRACK."+index,"content");
		} else {
	        this.mTrackNameLabel.text = trackInfo.name;
		}
        bool isAD = false;
        if (AdsManager.instance.isReadyRewardAD() && StagePlayManager.Instance.kAdChargeTime >= GameSetDef.AD_WAIT_TIME) {
            isAD = true;
        }
        this.mRewardAD.SetActive(isAD);

        if (StagePlayManager.Instance.IsRecordEnable() == false) {
            this.mRecordStartButton.transform.Find("Background").GetComponent<UISprite>().color = Color.gray;
            this.mRecordStartButton.defaultColor = Color.gray;     
        } else {
            this.mRecordStartButton.transform.Find("Background").GetComponent<UISprite>().color = Color.white;
            this.mRecordStartButton.defaultColor = Color.white;
        }

        if (StagePlayManager.Instance.kIsRecordResult == false) {
            Bonus();
        }

        TimeLabTime();
		BestLabTime();
		MissionTime();

		// MissionIndex is the stored star count for this track; the loop lights the first
		// MissionIndex stars, e.g. 3 lights Star0 to Star2. Counts above 5 light no more, and 0
		// lights none.
		int MissionIndex = ObscuredPrefs.GetInt(trackInfo.prefab + StrDef.TRACK_MISSION);
		for (int i=0;i<MissionIndex;i++) {
			if (i == 0) {
				this.mStarSpr0.gameObject.SetActive(true);
			}
			if (i == 1) {
				this.mStarSpr1.gameObject.SetActive(true);
			}
			if (i == 2) {
				this.mStarSpr2.gameObject.SetActive(true);
			}
			if (i == 3) {
				this.mStarSpr3.gameObject.SetActive(true);
			}
			if (i == 4) {
				this.mStarSpr4.gameObject.SetActive(true);
			}

		}
		StagePlayManager.Instance.kCurrentTrackSize = 0.0f;
        if (StagePlayManager.Instance.kIsRecordResult == false) {
            AdsManager.instance.ShowInterstitial();
        }
    }

    /// <summary>
    /// Clears the previous run before ToDisplay. Without clearing mRewardList and the blink flags,
    /// Bonus would append to old amounts and RewardEffect would replay the last run's rewards.
    /// </summary>
    public void ReadyToStart() {
        this.mRewardEffectCount = 0;

        this.mCurAddMoney = 0;
        this.mNewAddMoney = 0;
        this.mOldAddMoney = 0;

        this.mCurAddEffectTime = 0;

        this.mMyDriveRewardLabel.color = Color.black;
        this.mMyDriveRewardLabel.effectColor = Color.white;

        this.mMyFinishRewardLabel.color = Color.black;
        this.mMyFinishRewardLabel.effectColor = Color.white;

        this.mMyBestRewardLabel.color = Color.black;
        this.mMyBestRewardLabel.effectColor = Color.white;

        this.mMyMissionRewardLabel.color = Color.black;
        this.mMyMissionRewardLabel.effectColor = Color.white;

        this.mMyExtremeRewardLabel.color = Color.black;
        this.mMyExtremeRewardLabel.effectColor = Color.white;

        this.mRewardList.Clear();

        this.mStarSpr0.gameObject.SetActive(false);
        this.mStarSpr1.gameObject.SetActive(false);
        this.mStarSpr2.gameObject.SetActive(false);
        this.mStarSpr3.gameObject.SetActive(false);
        this.mStarSpr4.gameObject.SetActive(false);

        this.mDriveRewardBlink = false;
        this.mFinishRewardBlink = false;
        this.mBestRewardBlink = false;
        this.mMissionRewardBlink = false;
        this.mExtremeRewardBlink = false;

        this.mIsRewardDisplay = true;

        this.mTotalRewardLabel.text = "+0";
    }

	/// <summary>
	/// Computes this run's coin rewards, queues each nonzero category for the animation and grants
	/// the sum once through SetAddMoney. Extreme-level tracks also collect a separate bonus from
	/// each category, queued last as one amount.
	/// </summary>
	private void Bonus() {
        float TotalTrackSize = StagePlayManager.Instance.kCurrentTrackSize;
        float TotalTrackValue = StagePlayManager.Instance.kTotalTrackSize;
        // Drive bonus counts whole tenths of the track covered: 0.75 of the track gives (int)7.5 =
        // 7, times DRIVE_PERCENT_REWARD.
        int DriveBonus = (int)(TotalTrackSize / TotalTrackValue * 10);
        int TotalReward = 0;
        int ExtremeReward = 0;
        if (DriveBonus > 0) {
            DB.TrackInfo trackInfo = DB.kTrackInfoList [StagePlayManager.Instance.kSelectTrack];
            if (trackInfo.driveLevel == DB.DriveLevel.Extreme) {
                ExtremeReward += DriveBonus * GameSetDef.EX_ADD_DRIVE_PERCENT_REWARD;
            }
            int Reward = DriveBonus * GameSetDef.DRIVE_PERCENT_REWARD;
            TotalReward += Reward;
            this.mRewardList.Add(Reward);
            this.mDriveRewardBlink = true;
        }
        
        // The finish flag is consumed here, so a repeated call for the same run grants no second
        // finish, best or mission reward.
        if (StagePlayManager.Instance.kIsFinishResult == true) {
			DB.TrackInfo trackInfo = DB.kTrackInfoList [StagePlayManager.Instance.kSelectTrack];
            
            StagePlayManager.Instance.kIsFinishResult = false;
            if (trackInfo.driveLevel == DB.DriveLevel.Extreme) {
                ExtremeReward += GameSetDef.EX_ADD_FINISH_REWARD;
            }
            int Reward = GameSetDef.FINISH_REWARD;
            TotalReward += Reward;
            this.mRewardList.Add(Reward);
            this.mFinishRewardBlink = true;

            //베스트 보상.
            string BestTimeKey = trackInfo.prefab + StrDef.TRACK_BEST_TIME;
            float bestTime = ObscuredPrefs.GetFloat(BestTimeKey);

            // GetFloat returns 0 when no best time is stored, so the first finish always counts as
            // a best; after that only a strictly lower lap time does.
            if (bestTime == 0 || bestTime > StagePlayManager.Instance.kTimeLab) {
                ObscuredPrefs.SetFloat(BestTimeKey, StagePlayManager.Instance.kTimeLab);

                string BestCarKey = trackInfo.prefab + StrDef.TRACK_BEST_CAR;
                string carName = DB.kCarInfoList[StagePlayManager.Instance.kSelectCar].name;
                ObscuredPrefs.SetString(BestCarKey, carName);

                string BestCarIndexKey = trackInfo.prefab + StrDef.TRACK_BEST_CAR_INDEX;
                // Stored as 1-based, so 0 can mean no stored car.
                ObscuredPrefs.SetInt(BestCarIndexKey, StagePlayManager.Instance.kSelectCar+1);

                if (trackInfo.driveLevel == DB.DriveLevel.Extreme) {
			        ExtremeReward += GameSetDef.EX_ADD_BEST_RECORD_REWARD;
		        }
                Reward = GameSetDef.BEST_RECORD_REWARD;
                TotalReward += Reward;
                this.mRewardList.Add(Reward);
                this.mBestRewardBlink = true;
            }

		
            
            // index counts stars earned this run: Star0 is always earned by finishing, and each
            // mission time above the lap time adds one, so index is 1 to 5. Example: lap 50 with
            // missions 60, 55, 45, 40 gives index 3.
            int recordIndex = ObscuredPrefs.GetInt(trackInfo.prefab + StrDef.TRACK_MISSION);
            int index = 1;
		
            this.mStarSpr0.gameObject.SetActive(true);
            // 미션에 도전한 최상위 값을 기록.
            if (trackInfo.mission1 > StagePlayManager.Instance.kTimeLab) {
                index += 1;
                this.mStarSpr1.gameObject.SetActive(true);
            }

            if (trackInfo.mission2 > StagePlayManager.Instance.kTimeLab) {
                index += 1;
                this.mStarSpr2.gameObject.SetActive(true);
            }

            if (trackInfo.mission3 > StagePlayManager.Instance.kTimeLab) {
                index += 1;
                this.mStarSpr3.gameObject.SetActive(true);
            }

            if (trackInfo.mission4 > StagePlayManager.Instance.kTimeLab) {
                index += 1;
                this.mStarSpr4.gameObject.SetActive(true);
            }

            // Pays only for stars beyond the stored count: stored 1 and index 3 pays 2 *
            // MISSION_REWARD, and the stored count only ever rises.
            if (index > recordIndex) {
                ObscuredPrefs.SetInt(trackInfo.prefab + StrDef.TRACK_MISSION, index);

                //Reward
                if (trackInfo.driveLevel == DB.DriveLevel.Extreme) {
                    ExtremeReward += ((index - recordIndex) * GameSetDef.EX_ADD_MISSION_REWARD);
                }
                Reward = (index - recordIndex) * GameSetDef.MISSION_REWARD;
                TotalReward += Reward;
                this.mRewardList.Add(Reward);

                this.mMissionRewardBlink = true;
                // Replays the tweens only for newly earned stars, i from recordIndex to index - 1;
                // with stored 1 and index 3 these are Star1 and Star2.
                for (int i = 0; i < index; i++) {
                    if (recordIndex > i) {
                        continue;
                    }
                    TweenScale tween = this.transform.Find("Mission/Star" + i + "/Front").GetComponent<TweenScale>();
                    tween.enabled = true;
                    tween.ResetToBeginning();
                    tween.PlayForward();
                    TweenRotation tween2 = this.transform.Find("Mission/Star" + i + "/Front").GetComponent<TweenRotation>();
                    tween2.enabled = true;
                    tween2.ResetToBeginning();
                    tween2.PlayForward();
                }
            }
        }

        if (ExtremeReward > 0) {
            this.mExtremeRewardBlink = true;
            //Reward
            TotalReward += ExtremeReward;
            this.mRewardList.Add(ExtremeReward);
        }

        // One grant for the whole run; the queued list only drives the display.
        StagePlayManager.Instance.SetAddMoney(TotalReward);

        GoogleAnalyticsManager.instance.GetCoinPlay(TotalReward);
    }

    /// <summary>
    /// Each call advances the counter by one queued amount, highlights that category's label and
    /// schedules itself again one real second later. The chain ends when the queue is used up or
    /// Leave has cleared mIsRewardDisplay. The else-if order matches the order Bonus queues
    /// amounts, so at most one label turns yellow per call.
    /// </summary>
    public void RewardEffect() {
        if (this.mIsRewardDisplay == false) {
            return;
        }

        if (this.mRewardEffectCount >= this.mRewardList.Count) {
            return;
        }

        this.mOldAddMoney = this.mNewAddMoney;
        this.mNewAddMoney = this.mOldAddMoney + this.mRewardList[this.mRewardEffectCount];
        this.mRewardEffectCount += 1;
        this.InvokeRealTime("RewardEffect", 1.0f);
        // Reset after the new target is set, so AddRewardUpdate starts the next 0.8 s lerp from
        // the old total.
        this.mCurAddEffectTime = 0;

        if (this.mDriveRewardBlink == true ) {
            this.mMyDriveRewardLabel.color = Color.yellow;
            this.mMyDriveRewardLabel.effectColor = Color.black;
            this.mDriveRewardBlink = false;
        } else if (this.mFinishRewardBlink == true) {
            this.mMyFinishRewardLabel.color = Color.yellow;
            this.mMyFinishRewardLabel.effectColor = Color.black;
            this.mFinishRewardBlink = false;
        } else if (this.mBestRewardBlink == true) {
            this.mMyBestRewardLabel.color = Color.yellow;
            this.mMyBestRewardLabel.effectColor = Color.black;
            this.mBestRewardBlink = false;
        } else if (this.mMissionRewardBlink == true) {
            this.mMyMissionRewardLabel.color = Color.yellow;
            this.mMyMissionRewardLabel.effectColor = Color.black;
            this.mMissionRewardBlink = false;
        } else if (this.mExtremeRewardBlink == true) {
            this.mMyExtremeRewardLabel.color = Color.yellow;
            this.mMyExtremeRewardLabel.effectColor = Color.black;
            this.mExtremeRewardBlink = false;
        }
    }
	/// <summary>
	/// kTimeLab is Infinity when there is no lap time; then dashes are shown and nothing is
	/// uploaded.
	/// </summary>
	private void TimeLabTime() {
        if(StagePlayManager.Instance.kTimeLab == Mathf.Infinity){
			this.mMyTimeLabLabel.text = "--:--:--";
			return;
		}
		
		StoreGameAssistManager.instance.uploadLapTime(StagePlayManager.Instance.kSelectTrack, StagePlayManager.Instance.kTimeLab);
		
        this.mMyTimeLabLabel.text = StringUtil.FloatToTime(StagePlayManager.Instance.kTimeLab);
    }

    /// <summary>
    /// Formats the stored best as minutes:seconds:milliseconds, e.g. 83.5 gives Min 1, Sec 23, Mil
    /// 500 and "1:23:500". A stored 0 means no best yet.
    /// </summary>
    private void BestLabTime() {
		string BestTimeKey = DB.kTrackInfoList[StagePlayManager.Instance.kSelectTrack].prefab + StrDef.TRACK_BEST_TIME;
        float bestTime = ObscuredPrefs.GetFloat(BestTimeKey);

		if(bestTime == 0){
            this.mMyBestTimeLabLabel.text = "--:--:--";
			return;
		}
		
        mResultPannelString.Remove(0, mResultPannelString.Length);
        int Min = (int)(bestTime / 60);
        int Sec = (int)(bestTime - (Min * 60));
        int Mil = (int)(((bestTime - Min * 60) - Sec) * 1000);
        mResultPannelString.Append(Min + ":");
        mResultPannelString.AppendFormat("{0:00}:", Sec);
        mResultPannelString.AppendFormat("{0:000}", Mil);

        this.mMyBestTimeLabLabel.text = mResultPannelString.ToString();
    }

	/// <summary>
	/// Star0 gets no time label; Stars 1 to 4 show mission1 to mission4, the lap-time limits that
	/// Bonus compares against.
	/// </summary>
	private void MissionTime() {
		DB.TrackInfo trackInfo = DB.kTrackInfoList [StagePlayManager.Instance.kSelectTrack];
		this.mMissionStar1.Find("Time").GetComponent<UILabel>().text = trackInfo.mission1.ToString();
		this.mMissionStar2.Find("Time").GetComponent<UILabel>().text = trackInfo.mission2.ToString();
		this.mMissionStar3.Find("Time").GetComponent<UILabel>().text = trackInfo.mission3.ToString();
		this.mMissionStar4.Find("Time").GetComponent<UILabel>().text = trackInfo.mission4.ToString();
	}

	/// <summary>
	/// Starts the reward chain only after the slide-in tween ends. When the panel has been left,
	/// mIsRewardDisplay is false and RewardEffect returns at its first check.
	/// </summary>
	public void Enter() {
        gameObject.SetActive(true);
        TweenPosition pos = NGUITweenUtil.Position(this.gameObject, new Vector3(580, 0, 0), new Vector3(0, 0, 0));

        if (this.mIsRewardDisplay == true) {
            this.InvokeRealTime("RewardEffect", pos.duration);
        } else {
            this.RewardEffect();
        }
    }

	/// <summary>
	/// Clearing the flag stops the RewardEffect chain at its next scheduled call, while Hide
	/// deactivates the panel after the slide-out.
	/// </summary>
	public void Leave() {
		TweenPosition pos = NGUITweenUtil.Position(this.gameObject, new Vector3(0, 0, 0), new Vector3(-580, 0, 0));
		this.InvokeRealTime("Hide", pos.duration);

        this.mIsRewardDisplay = false;
    }

	public void Hide() {
		gameObject.SetActive(false);
    }

	/// <summary>
	/// Sends the current lap time again, the same upload TimeLabTime makes.
	/// </summary>
	public void ReloadRank() {
		StoreGameAssistManager.instance.uploadLapTime(
			StagePlayManager.Instance.kSelectTrack, StagePlayManager.Instance.kTimeLab);
	}
    
	/// <summary>
	/// Calls a method of this GameObject by name after delay seconds of unscaled time, so
	/// Time.timeScale does not stretch or freeze the wait. The coroutine stops if the object is
	/// deactivated first.
	/// </summary>
	public void InvokeRealTime(string functionName, float delay) {
		StartCoroutine(InvokeRealTimeHelper(functionName, delay));
	}
	
	/// <summary>
	/// Checks elapsed time once per frame, so the call happens on the first frame at or after the
	/// delay. SendMessage reaches the method by name, so renaming RewardEffect or Hide breaks the
	/// string calls.
	/// </summary>
	private IEnumerator InvokeRealTimeHelper(string functionName, float delay) {
		float timeElapsed = 0.0f;
		while (timeElapsed < delay) {
			timeElapsed += Time.unscaledDeltaTime;

			yield return null;
		}
		
		SendMessage(functionName);
	}
}
