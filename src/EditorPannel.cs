/*
 * Debug panel that shows and edits the player's stored tuning and progress. Each frame, Update
 * reads the player's base stats plus five PlayerPrefs bonuses and shows each sum times ten, along
 * with the car name, track name and coin count. Button handlers nudge the bonuses by 0.1, move
 * clamped car and track cursors, and write unlock flags under each entry's prefab key. Other
 * handlers reset money, unlocks, records and play count. Enter and Leave slide the panel in and
 * out, and Leave hides it after the tween using an unscaled-time delay.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class EditorPannel : MonoBehaviour
{
	UILabel mRotationLabel;
	UILabel mMinVelocityLabel;
	UILabel mMaxVelocityLabel;
	UILabel mBreakLabel;
	UILabel mAccelationLabel;
    UILabel mCarInGarageLabel;
    UILabel mTrackListLabel;
    UILabel mMoneyLabel;

	Player mPlayer;
    /// <summary>
    /// Cursor into DB.kCarInfoList, kept between 0 and Count - 1 by NextCarInGarage and
    /// PrevCarInGarage. It only picks which entry the label, CarOpen and CarClose use.
    /// </summary>
    int mEditorCarIndex = 0;
    int mEditorTrackListIndex = 0;
	void Awake()
	{
		mRotationLabel = transform.Find("Ability/Rotation/Txt").GetComponent<UILabel>();
		mMinVelocityLabel = transform.Find("Ability/MinVelocity/Txt").GetComponent<UILabel>();
		mMaxVelocityLabel = transform.Find("Ability/MaxVelocity/Txt").GetComponent<UILabel>();
		mBreakLabel = transform.Find("Ability/Break/Txt").GetComponent<UILabel>();
		mAccelationLabel = transform.Find("Ability/Accelation/Txt").GetComponent<UILabel>();

        mCarInGarageLabel = transform.Find("Garage/Txt").GetComponent<UILabel>();

        mTrackListLabel = transform.Find("Track/Txt").GetComponent<UILabel>();

        mMoneyLabel = transform.Find("Money/Txt").GetComponent<UILabel>();
	}

	void Start()
	{
	}

	void Update()
	{
		// Until HierarchyMember supplies a player, the labels keep their old text. The first frame
		// that finds one only stores it.
		if (mPlayer == null)
		{
			mPlayer = HierarchyMember.instance._Player;
			return;
		}

		// Each label shows base stat plus stored bonus, times ten. For example, curve 1.2 with a
		// bonus of 0.3 shows 15. An unset PlayerPrefs key reads as 0, so before any edit only the
		// base is shown.
		mRotationLabel.text = ((mPlayer.kCurve + PlayerPrefs.GetFloat("WHEEL_SENSITIVITY")) * 10).ToString();
		mMinVelocityLabel.text = ((mPlayer.kMinVelocity + PlayerPrefs.GetFloat("MIN_VELOCITY")) * 10).ToString();
		mMaxVelocityLabel.text = ((mPlayer.kMaxVelocity + PlayerPrefs.GetFloat("MAX_VELOCITY")) * 10).ToString();
		mBreakLabel.text = ((mPlayer.kBreak + PlayerPrefs.GetFloat("BREAK_ABILITY")) * 10).ToString();
		mAccelationLabel.text = ((mPlayer.kAcceleration + PlayerPrefs.GetFloat("ACCELATION")) * 10).ToString();
        // Both lists need at least one entry, because the cursors start at 0 and are read on every
        // frame.
        mCarInGarageLabel.text = DB.kCarInfoList[mEditorCarIndex].name;
        mTrackListLabel.text = DB.kTrackInfoList[mEditorTrackListIndex].name;
        mMoneyLabel.text = ObscuredPrefs.GetInt(StrDef.MY_COIN).ToString();
	}

	public void RotationUp()
	{
        // Each press moves the stored bonus by 0.1 with no bound, so repeated Down presses take it
        // below zero and show the stat under its base.
        float wheelSensitivity = PlayerPrefs.GetFloat("WHEEL_SENSITIVITY") + 0.1f;
        PlayerPrefs.SetFloat("WHEEL_SENSITIVITY", wheelSensitivity);
	}

	public void RotationDown()
	{
        float wheelSensitivity = PlayerPrefs.GetFloat("WHEEL_SENSITIVITY") - 0.1f;
        PlayerPrefs.SetFloat("WHEEL_SENSITIVITY", wheelSensitivity);
	}

	public void AccelationUp()
	{
		float accelation = PlayerPrefs.GetFloat("ACCELATION") + 0.1f;
		PlayerPrefs.SetFloat("ACCELATION", accelation);
	}

	public void AccelationDown()
	{
		float accelation = PlayerPrefs.GetFloat("ACCELATION") - 0.1f;
		PlayerPrefs.SetFloat("ACCELATION", accelation);
	}

	public void BreakUp()
	{
        float breakAbility = PlayerPrefs.GetFloat("BREAK_ABILITY") + 0.1f;
        PlayerPrefs.SetFloat("BREAK_ABILITY", breakAbility);
	}

    public void BreakDown()
	{
        float breakAbility = PlayerPrefs.GetFloat("BREAK_ABILITY") - 0.1f;
        PlayerPrefs.SetFloat("BREAK_ABILITY", breakAbility);
	}

    public void MinVelocityUp()
    {
        float minVelocity = PlayerPrefs.GetFloat("MIN_VELOCITY") + 0.1f;
        PlayerPrefs.SetFloat("MIN_VELOCITY", minVelocity);
    }

    public void MinVelocityDown()
    {
        float minVelocity = PlayerPrefs.GetFloat("MIN_VELOCITY") - 0.1f;
        PlayerPrefs.SetFloat("MIN_VELOCITY", minVelocity);
    }

    public void MaxVelocityUp()
    {
        float maxVelocity = PlayerPrefs.GetFloat("MAX_VELOCITY") + 0.1f;
        PlayerPrefs.SetFloat("MAX_VELOCITY", maxVelocity);
    }

    public void MaxVelocityDown()
    {
        float maxVelocity = PlayerPrefs.GetFloat("MAX_VELOCITY") - 0.1f;
        PlayerPrefs.SetFloat("MAX_VELOCITY", maxVelocity);
    }

    public void RefreshAbility()
    {
        // Zeroes all five bonuses, so the labels fall back to the player's base stats.
        PlayerPrefs.SetFloat("WHEEL_SENSITIVITY", 0.0f);
        PlayerPrefs.SetFloat("ACCELATION", 0.0f);
        PlayerPrefs.SetFloat("BREAK_ABILITY", 0.0f);
        PlayerPrefs.SetFloat("MIN_VELOCITY", 0.0f);
        PlayerPrefs.SetFloat("MAX_VELOCITY", 0.0f);
    }

    public void MoneyUp()
    {
        // Coins change through StagePlayManager here, while RefreshMoney writes zero straight into
        // ObscuredPrefs.
        StagePlayManager.Instance.SetAddMoney(10000);
    }

    public void MoneyDown()
    {
        StagePlayManager.Instance.SetAddMoney(-10000);
    }

    public void RefreshMoney()
    {
         ObscuredPrefs.SetInt(StrDef.MY_COIN,0);
    }

    public void NextCarInGarage()
    {
        mEditorCarIndex++;
        // Clamps rather than wraps. With three cars, Next at index 2 stays at 2.
        if (mEditorCarIndex >= DB.kCarInfoList.Count)
        {
            mEditorCarIndex = DB.kCarInfoList.Count - 1;
        }
    }

    public void PrevCarInGarage()
    {
        mEditorCarIndex--;
        if (mEditorCarIndex < 0)
        {
            mEditorCarIndex = 0;
        }
    }

    public void CarOpen()
    {
        // Stores 1 under the car's prefab string as its unlock flag; CarClose stores 0 under the
        // same key.
        ObscuredPrefs.SetInt(DB.kCarInfoList[mEditorCarIndex].prefab, 1);
    }

    public void CarClose()
    {
        ObscuredPrefs.SetInt(DB.kCarInfoList[mEditorCarIndex].prefab, 0);
    }

    public void RefreshGarage()
    {
        // Entry 0 stays unlocked and all others are locked, so after a reset exactly one car is
        // open, and it becomes the selection.
        ObscuredPrefs.SetInt(DB.kCarInfoList[0].prefab, 1);
        for (int index = 1; index < DB.kCarInfoList.Count; index++)
        {
            DB.CarInfo carInfo = DB.kCarInfoList[index];
            ObscuredPrefs.SetInt(carInfo.prefab, 0);
        }
        // The selected car index is kept in PlayerPrefs, unlike the unlock flags. It is read back
        // and then passed to StagePlayManager.
        PlayerPrefs.SetInt(StrDef.MY_SELECT_CAR, 0);
        StagePlayManager.Instance.SetSelectCar(PlayerPrefs.GetInt(StrDef.MY_SELECT_CAR));
    }

    public void NextTrackList()
    {
        mEditorTrackListIndex++;
        if (mEditorTrackListIndex >= DB.kTrackInfoList.Count)
        {
            mEditorTrackListIndex = DB.kTrackInfoList.Count - 1;
        }
    }

    public void PrevTrackList()
    {
        mEditorTrackListIndex--;
        if (mEditorTrackListIndex < 0)
        {
            mEditorTrackListIndex = 0;
        }
    }

    /// <summary>
    /// Track and car unlocks both go through ObscuredPrefs, the store their readers use.
    /// </summary>
    public void TrackListOpen()
    {
        string trackPrefab = DB.kTrackInfoList[mEditorTrackListIndex].prefab;
        ObscuredPrefs.SetInt(trackPrefab, 1);
    }

    public void TrackListClose()
    {
        ObscuredPrefs.SetInt(DB.kTrackInfoList[mEditorTrackListIndex].prefab, 0);
    }

    public void RefreshTrackList()
    {
        ObscuredPrefs.SetInt(DB.kTrackInfoList[0].prefab, 1);
        for (int index = 1; index < DB.kTrackInfoList.Count; index++)
        {
            ObscuredPrefs.SetInt(DB.kTrackInfoList[index].prefab, 0);
        }
        // Unlike the car selection, the track selection is kept in ObscuredPrefs.
        ObscuredPrefs.SetInt(StrDef.MY_SELECT_TRACK, 0);
        StagePlayManager.Instance.SetSelectTrack(ObscuredPrefs.GetInt(StrDef.MY_SELECT_TRACK));
    }

	public void RefreshRecord()
	{
		for (int index = 0; index < DB.kTrackInfoList.Count; index++)
		{
			// Record keys are the track's prefab string with a suffix appended, one key each for
			// best time, best car and mission. Every track, the first included, is cleared.
			string bestTimeKey = DB.kTrackInfoList[index].prefab + StrDef.TRACK_BEST_TIME;
			string bestCarKey = DB.kTrackInfoList[index].prefab + StrDef.TRACK_BEST_CAR;
            string bestMissionKey = DB.kTrackInfoList[index].prefab + StrDef.TRACK_MISSION;
			ObscuredPrefs.SetFloat(bestTimeKey, 0.0f);
			ObscuredPrefs.SetString(bestCarKey, string.Empty);
            ObscuredPrefs.SetInt(bestMissionKey, 0);
		}
	}

    public void RefreshAchivement()
    {
        
    }

	public void Enter()
	{
        this.gameObject.SetActive(true);
        // Slides in from x = 580 to 0. Leave slides from 0 to -580 and deactivates the panel only
        // after the tween's duration has passed.
        NGUITweenUtil.Position(this.gameObject, new Vector3(580, 0, 0), new Vector3(0, 0, 0));
	}

	public void Leave()
	{
        var tp = NGUITweenUtil.Position(this.gameObject, new Vector3(0, 0, 0), new Vector3(-580, 0, 0));
        // The delay is counted in unscaled time, so the panel still hides while Time.timeScale is
        // 0.
        InvokeRealTime("Hide", tp.duration);
	}

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void RefreshPlayCount()
    {
        PlayerPrefs.SetInt(StrDef.MY_PLAY_COUNT, 0);
    }
    
    public void InvokeRealTime(string functionName, float delay)
    {
        StartCoroutine(InvokeRealTimeHelper(functionName, delay));
    }

    /// <summary>
    /// Adds Time.unscaledDeltaTime one frame at a time, then calls the named method on this
    /// GameObject through SendMessage, so the name must match a method such as Hide.
    /// </summary>
    IEnumerator InvokeRealTimeHelper(string functionName, float delay)
    {
        float timeElapsed = 0.0f;
        while (timeElapsed < delay)
        {
            timeElapsed += Time.unscaledDeltaTime; // Adds deltaTime of unscaled game time (Time.timeScale ignored)
            yield return null;
        }

        SendMessage(functionName);
    }

}
