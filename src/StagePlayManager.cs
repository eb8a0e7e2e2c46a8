using UnityEngine;
using DocsPin;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Race state: the selected car and course, the run's timer and distance, the result flags, the
/// coins, the world ranks and the replay recording.
/// </summary>
public class StagePlayManager : MonoBehaviour
{
	public static StagePlayManager Instance = null;

	public Camera kMainCamera;

	public int kSelectCar;
	public int kSelectTrack;

	public Track kStartTrack;
	public Track kFinishTrack;
	public float kTotalTrackSize;
	public float kCurrentTrackSize;

	public float kPlayTimeLab;
	public float kTimeLab;
	public float kAdChargeTime;

	public bool kIsInitialCar;
	public bool kIsInitialTrack;
	public bool kIsPlay;
	public bool kIsPause;
	public bool kIsFinishResult;
	public bool kIsRecordResult;
	public bool kIsEnableResult;
	public bool kIsRecord;

	public int kHaveDClassCount;
	public int kHaveCClassCount;
	public int kHaveBClassCount;
	public int kHaveAClassCount;
	public int kHaveSClassCount;

	Player mPlayer;
	GameObject mCarModel;
	bool mIsReady;

	void Awake()
	{
		Instance = this;
	}

	// DB is loaded by StageManager.Awake.
	void Start()
	{
		mPlayer = GameObject.Find("Player").GetComponent<Player>();
		HierarchyMember.instance._Player = mPlayer;
		kMainCamera = GameObject.Find("PlayerCamera").GetComponent<Camera>();

		PatchUpdate.Apply();

		// First launch: the first car and the first course are owned and open.
		if (!ObscuredPrefs.HasKey(DB.kCarInfoList[0].prefab))
		{
			ObscuredPrefs.SetInt(DB.kCarInfoList[0].prefab, 1);
		}
		if (!ObscuredPrefs.HasKey(DB.kTrackInfoList[0].prefab))
		{
			ObscuredPrefs.SetInt(DB.kTrackInfoList[0].prefab, 1);
		}
		kAdChargeTime = ObscuredPrefs.GetFloat(StrDef.MY_AD_TIME);

		SetSelectCar(ObscuredPrefs.GetInt(StrDef.MY_SELECT_CAR));
		SetSelectTrack(ObscuredPrefs.GetInt(StrDef.MY_SELECT_TRACK));
	}

	void Update()
	{
		kAdChargeTime += Time.unscaledDeltaTime;
		ObscuredPrefs.SetFloat(StrDef.MY_AD_TIME, kAdChargeTime);

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			UI2DManager.Instance.QuitPannel();
		}

		if (!kIsPlay || kIsPause) return;

		kPlayTimeLab += Time.deltaTime;
		kCurrentTrackSize = Mathf.Min(mPlayer.kDriveDistance, kTotalTrackSize);

		if (!mPlayer.kIsFinish && !mPlayer.kIsFallen) return;

		kIsPlay = false;
		if (kIsRecord)
		{
			RecordStop();
			return;
		}

		if (mPlayer.kIsFinish)
		{
			kTimeLab = kPlayTimeLab;
			kIsFinishResult = true;
			OpenNextTrack();
		}
		else
		{
			// A fall leaves no lap time.
			kTimeLab = Mathf.Infinity;
		}
		kIsEnableResult = true;
		GoogleAnalyticsManager.instance.RaceEnd(mPlayer.kIsFinish ? "FINISH" : "FALL", kSelectTrack);
		UI2DManager.Instance.PlayEnd();
	}

	void OpenNextTrack()
	{
		string openTrack = DB.kTrackInfoList[kSelectTrack].openTrack;
		if (string.IsNullOrEmpty(openTrack) || ObscuredPrefs.GetInt(openTrack) != 0) return;

		ObscuredPrefs.SetInt(openTrack, 1);
		UI2DManager.Instance.NewTrack(true);
		DocsData GameData = DocsRoot.findData("GameData");
		UI2DManager.Instance.NoticMessage(GameData != null ? GameData.get<string>("TRACK.NEWCOURSE", "content") : "New course open!");
	}

	public void SetSelectCar(int _index)
	{
		kSelectCar = _index;
		ObscuredPrefs.SetInt(StrDef.MY_SELECT_CAR, _index);

		// Levels run from 1 to 10; the editor panel shows these values x 10.
		DB.CarInfo carInfo = DB.kCarInfoList[_index];
		mPlayer.kMaxVelocity = carInfo.maxSpeedLevel * 0.1f;
		mPlayer.kMinVelocity = carInfo.minSpeedLevel * 0.1f;
		mPlayer.kAcceleration = carInfo.accelerationLevel * 0.1f;
		mPlayer.kBreak = carInfo.breakLevel * 0.1f;
		mPlayer.kCurve = carInfo.curveLevel * 0.1f;

		// Car models are art: the model is replaced only where its asset exists.
		GameObject model = Resources.Load(carInfo.prefab) as GameObject;
		if (model != null)
		{
			if (mCarModel != null) Destroy(mCarModel);
			mCarModel = (GameObject)Instantiate(model);
			mCarModel.transform.parent = mPlayer.transform;
			mCarModel.transform.localPosition = Vector3.zero;
		}

		kIsInitialCar = true;
		UI2DManager.Instance.Loading(false);
	}

	public void SetSelectTrack(int _index)
	{
		kSelectTrack = _index;
		ObscuredPrefs.SetInt(StrDef.MY_SELECT_TRACK, _index);

		DB.TrackInfo trackInfo = DB.kTrackInfoList[_index];
		if (HierarchyMember.instance._TrackList != null)
		{
			Destroy(HierarchyMember.instance._TrackList.gameObject);
		}
		GameObject course = (GameObject)Instantiate(Resources.Load(trackInfo.prefab));
		course.GetComponent<TrackList>().Prepare();

		RenderSettings.ambientLight = new Color(trackInfo.ambientRed, trackInfo.ambientGreen, trackInfo.ambientBlue);
		mPlayer.UpLift();

		kIsInitialTrack = true;
		UI2DManager.Instance.Loading(false);
	}

	// A new run: the countdown then calls PlayStart.
	public void ReadyToStart()
	{
		kIsPlay = false;
		kIsFinishResult = false;
		kIsRecordResult = false;
		kIsEnableResult = false;
		FromStart();
		mIsReady = true;
	}

	void FromStart()
	{
		kPlayTimeLab = 0.0f;
		kCurrentTrackSize = 0.0f;
		HierarchyMember.instance._TrackList.Reset();
		mPlayer.UpLift();
	}

	// Called on every frame of "Go!"; the run starts once.
	public void PlayStart()
	{
		if (!mIsReady) return;
		mIsReady = false;
		kIsPlay = true;
	}

	public void SetAddMoney(int _money)
	{
		// The tween reads the old total, so it runs before the total is saved.
		UI2DManager.Instance.AddMoneyTween(_money);
		int coin = ObscuredPrefs.GetInt(StrDef.MY_COIN) + _money;
		ObscuredPrefs.SetInt(StrDef.MY_COIN, Mathf.Max(0, coin));
		UI2DManager.Instance.NewCarOpenCheck();
	}

	public void SetWorldRank(int _uid, int _rank)
	{
		ObscuredPrefs.SetInt(StrDef.TRACK_BEST_TIME_WORLD_RANK + _uid, _rank);
	}

	public bool IsRecordEnable()
	{
		return Everyplay.IsRecordingSupported();
	}

	// The result panel's Record button: the last race is replayed from the start while recording.
	public void RecordStart()
	{
		if (!IsRecordEnable()) return;

		kIsRecord = true;
		Everyplay.StartRecording();
		UI2DManager.Instance.RecordStart();
		UI2DManager.Instance.RecordButtonOn(true);
		GoogleAnalyticsManager.instance.Replay(kSelectTrack);

		FromStart();
		kIsPlay = true;
	}

	// The Stop button, or the end of the replay: the result shows again and grants nothing twice.
	public void RecordStop()
	{
		if (!kIsRecord) return;

		kIsPlay = false;
		mPlayer.StopSkid();
		Everyplay.StopRecording();
		Everyplay.ShowSharingModal();
		UI2DManager.Instance.RecordButtonOn(false);
		kIsRecord = false;
		kIsRecordResult = true;
		UI2DManager.Instance.PlayEnd();
	}
}
