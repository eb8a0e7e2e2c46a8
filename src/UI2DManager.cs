/*
 * Singleton controller for the NGUI 2D interface. It finds every panel under its own transform,
 * records the current one in mPanelState, and switches panels by calling Leave on any open panel
 * and Enter on the target. ChangePanel rejects repeated or overlapping switches until
 * ChangePanelComplete runs half a second of unscaled time later and passes the new state to the
 * in-game panel. Background, loading and block overlays fade through NGUITweenUtil and are
 * deactivated after their tween via InvokeRealTime, which keeps counting while the game is paused.
 */
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// I2D流管理器
/// </summary>
public class UI2DManager : MonoBehaviour
{
	/// <summary>
	/// I2D流管理器状態
	/// </summary>
	public enum PanelState
	{
		Title,					//タイトル I2D流
		Ingame,					//エーティング I2D流
		Result,					//リザルト I2D流
		Setting,				//　設定Pannel
		Garage,					//　車庫Pannel
		Track,					//　トラックPannel
		Editor,					//　エディタPannel
		Quit,					//　終了Pannel
	};

	/// <summary>
	/// Starts as Title, the enum's zero value, which QuitPannel treats as "exit the application".
	/// </summary>
	PanelState mPanelState;

	//2D流カメラ
	Camera mUICamera;
	
	//現在操作プレーヤー子
	Player mPlayer;

	//プレーヤーカメラ
	PlayerCamera	mPlayerCamera;
	
	//編集pannel
	EditorPannel mEditorPanel;
	
	//リザルトpanel
	ResultPannel mResultPanel;

	//エーティングpanel
	InGamePannel mInGamePanel;
	
	//タイトルpanel
	TitlePannel mTitlePannel;
	
	//設定pannel
	SettingPannel mSettingPanel;

	//トラックpannel
	TrackPannel mTrackPanel;

	//車庫pannel
	GaragePannel mGaragePanel;

	MessagePanel mMessagePanel;

	QuitPanel mQuitPanel;

	/// <summary>
	/// Input-blocking overlay whose Background and Image children are faded by BlockEnter and
	/// BlockLeave.
	/// </summary>
	Transform mBlock;

	Transform mBackground;
	Transform mLoading;
	Transform mBlockBackground;
	Transform mBlockImage;

	/// <summary>
	/// True from an accepted ChangePanel until ChangePanelComplete; while set, every further
	/// ChangePanel call returns false.
	/// </summary>
	bool mIsPanelChanging;

	/// <summary>
	/// Assigned in Awake, so it is null until this object's Awake has run.
	/// </summary>
	public static UI2DManager Instance = null;

	private void Awake()
	{
		Instance = this;

		// Children are found by exact name; if one is renamed, Find returns null and the
		// GetComponent call throws.
		mTitlePannel = transform.Find("TitlePannel").GetComponent<TitlePannel>();
		mResultPanel = transform.Find("ResultPannel").GetComponent<ResultPannel>();
		mInGamePanel = transform.Find("InGamePannel").GetComponent<InGamePannel>();
		mSettingPanel = transform.Find("SettingPannel").GetComponent<SettingPannel>();
		mTrackPanel = transform.Find("TrackPannel").GetComponent<TrackPannel>();
		mGaragePanel = transform.Find("GaragePannel").GetComponent<GaragePannel>();
		mEditorPanel = transform.Find("EditorPannel").GetComponent<EditorPannel>();
		mMessagePanel = transform.Find("MessagePanel").GetComponent<MessagePanel>();
		mQuitPanel = transform.Find("QuitPanel").GetComponent<QuitPanel>();
		mBackground = transform.Find("Background");
		mLoading = transform.Find("Loading");
		mBlock = transform.Find("Block");
		mBlockBackground = mBlock.Find("Background");
		mBlockImage = mBlock.Find("Image");

		mUICamera = transform.Find("Camera").GetComponent<Camera>();				//レンダラーUIカメラ生成

		// Most panels sit at this object's origin, while the garage and track panels are offset
		// 135 units up.
		mMessagePanel.transform.localPosition = Vector3.zero;
		mInGamePanel.transform.localPosition = Vector3.zero;
		mResultPanel.transform.localPosition = Vector3.zero;
		mTitlePannel.transform.localPosition = Vector3.zero;
		mSettingPanel.transform.localPosition = Vector3.zero;
		mQuitPanel.transform.localPosition = Vector3.zero;
		mGaragePanel.transform.localPosition = new Vector3(0.0f, 135.0f, 0.0f);
		mTrackPanel.transform.localPosition = new Vector3(0.0f, 135.0f, 0.0f);
		mBlock.localPosition = Vector3.zero;
	}

	// Use this for initialization
	void Start()
	{
		mPlayerCamera = HierarchyMember.instance._PlayerCamera;
		mPlayer = HierarchyMember.instance._Player;

		//DEBUG
		if (mEditorPanel == null)
		{
			PlayerPrefs.SetFloat("WHEEL_SENSITIVITY", 0.0f);
			PlayerPrefs.SetFloat("ACCELATION", 0.0f);
			PlayerPrefs.SetFloat("BREAK_ABILITY", 0.0f);
			PlayerPrefs.SetFloat("MIN_VELOCITY", 0.0f);
			PlayerPrefs.SetFloat("MAX_VELOCITY", 0.0f);
		}
		else
		{
			mEditorPanel.transform.localPosition = Vector3.zero;
		}

		// All overlays start hidden, and only the title panel is shown, matching the initial Title
		// state.
		mBackground.gameObject.SetActive(false);
		mLoading.gameObject.SetActive(false);
		mBlock.gameObject.SetActive(false);

		AllClosePannel();
		mTitlePannel.gameObject.SetActive(true);

		// Calculates the new-car badge count once at startup from the saved coin balance.
		NewCarOpenCheck();
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void RecordStart()
	{
		// A visible result panel is closed before the in-game panel starts recording.
		if (mResultPanel.gameObject.activeSelf)
		{
			mResultPanel.Leave();
		}
		mInGamePanel.RecordStart();
	}

	public void RecordButtonOn(bool _on)
	{
		mInGamePanel.RecordMode(_on);
	}

	// 開始の準備
	public void ReadyToStart()
	{
		// エディタパネルが開いていれば閉じる
		if (mEditorPanel.gameObject.activeSelf) mEditorPanel.Leave();
		// 設定パネルが開いていれば閉じる
		if (mSettingPanel.gameObject.activeSelf) mSettingPanel.Leave();
		// ガレージパネルが開いていれば閉じる
		if (mGaragePanel.gameObject.activeSelf) mGaragePanel.Leave();
		// トラックパネルが開いていれば閉じる
		if (mTrackPanel.gameObject.activeSelf) mTrackPanel.Leave();
		// リザルトパネルが開いていれば閉じる
		if (mResultPanel.gameObject.activeSelf) mResultPanel.Leave();
		// 終了パネルが開いていれば閉じる
		if (mQuitPanel.gameObject.activeSelf) mQuitPanel.Leave();
		// インゲームパネルを開く
		mInGamePanel.ReadyToStart();
		// The result panel is prepared for the coming run here, although it is not shown.
		mResultPanel.ReadyToStart();
		// イベント通知
		StagePlayManager.Instance.ReadyToStart();

		GoogleAnalyticsManager.instance.Screen("PLAYSTART");
	}

	// 終了の通知
	public void PlayEnd()
	{
		// 終了パネルが開いていたら閉じる
		if (mQuitPanel.gameObject.activeSelf) mQuitPanel.Leave();

		// Sets the state directly instead of through ChangePanel, so this works even during a
		// pending switch, and SelectMenu is called right away rather than after the delay.
		mResultPanel.Enter();
		mResultPanel.ToDisplay();
		mInGamePanel.PlayEnd();
		mPanelState = PanelState.Result;
		mInGamePanel.SelectMenu(mPanelState);

		GoogleAnalyticsManager.instance.Screen("PLAYEND");

		StageManager.Instance.MemoryUpdate();
	}

	// すべてのパネルを閉じる
	private void AllClosePannel()
	{
		mInGamePanel.gameObject.SetActive(false);
		mEditorPanel.gameObject.SetActive(false);
		mResultPanel.gameObject.SetActive(false);
		mSettingPanel.gameObject.SetActive(false);
		mTitlePannel.gameObject.SetActive(false);
		mTrackPanel.gameObject.SetActive(false);
		mGaragePanel.gameObject.SetActive(false);
		mMessagePanel.gameObject.SetActive(false);
		mQuitPanel.gameObject.SetActive(false);
	}

	// ゲーム一時停止以外のパネルを閉じる
	private void AllCloseWithoutInGame()
	{
		// Unlike AllClosePannel, this leaves the in-game, result and quit panels as they are.
		mEditorPanel.gameObject.SetActive(false);
		mSettingPanel.gameObject.SetActive(false);
		mTitlePannel.gameObject.SetActive(false);
		mTrackPanel.gameObject.SetActive(false);
		mGaragePanel.gameObject.SetActive(false);
		mMessagePanel.gameObject.SetActive(false);
	}

	// パネル変更メインウィンドウ
	public bool ChangePanel(PanelState _state)
	{
		// For example, a second quick OpenGaragePannel call is refused here because the state is
		// already Garage; every Open method returns early on false.
		if (_state == mPanelState) return false;
		if (mIsPanelChanging) return false;

		// The delay runs in unscaled seconds, so the switch also completes while the game is
		// paused.
		InvokeRealTime("ChangePanelComplete", 0.5f);
		mIsPanelChanging = true;
		// The state changes at once, but the in-game panel only learns of it in
		// ChangePanelComplete.
		mPanelState = _state;
		return true;
	}

	// パネル変更完了通知
	public void ChangePanelComplete()
	{
		mIsPanelChanging = false;
		mInGamePanel.SelectMenu(mPanelState);
	}

	// エディタ開く
	public void OpenEditorPannel()
	{
		// Each Open method follows the same order: pass the gate, leave any other visible panel,
		// set the in-game panel's shape, enter the target, then dim the background.
		if (!ChangePanel(PanelState.Editor)) return;

		if (mQuitPanel.gameObject.activeSelf) mQuitPanel.Leave();
		if (mGaragePanel.gameObject.activeSelf) mGaragePanel.Leave();
		if (mSettingPanel.gameObject.activeSelf) mSettingPanel.Leave();
		if (mTrackPanel.gameObject.activeSelf) mTrackPanel.Leave();
		if (mResultPanel.gameObject.activeSelf) mResultPanel.Leave();

		mInGamePanel.NotResultShape();
		mEditorPanel.Enter();
		BackgroundEnter();
	}

	// ガレージ開く
	public void OpenGaragePannel()
	{
		if (!ChangePanel(PanelState.Garage)) return;

		if (mQuitPanel.gameObject.activeSelf) mQuitPanel.Leave();
		if (mEditorPanel.gameObject.activeSelf) mEditorPanel.Leave();
		if (mSettingPanel.gameObject.activeSelf) mSettingPanel.Leave();
		if (mTrackPanel.gameObject.activeSelf) mTrackPanel.Leave();
		if (mResultPanel.gameObject.activeSelf) mResultPanel.Leave();

		mInGamePanel.NotResultShape();
		mGaragePanel.Enter();
		BackgroundEnter();
	}

	// トラック開く
	public void OpenTrackPannel()
	{
		if (!ChangePanel(PanelState.Track)) return;

		if (mQuitPanel.gameObject.activeSelf) mQuitPanel.Leave();
		if (mEditorPanel.gameObject.activeSelf) mEditorPanel.Leave();
		if (mSettingPanel.gameObject.activeSelf) mSettingPanel.Leave();
		if (mGaragePanel.gameObject.activeSelf) mGaragePanel.Leave();
		if (mResultPanel.gameObject.activeSelf) mResultPanel.Leave();

		mInGamePanel.NotResultShape();
		mTrackPanel.Enter();
		// Goes through the static Instance, which is this object whenever only one manager exists.
		Instance.NewTrack(false);
		BackgroundEnter();
	}

	// セッティング開く
	public void OpenSettingPannel()
	{
		if (!ChangePanel(PanelState.Setting)) return;

		if (mQuitPanel.gameObject.activeSelf) mQuitPanel.Leave();
		if (mEditorPanel.gameObject.activeSelf) mEditorPanel.Leave();
		if (mTrackPanel.gameObject.activeSelf) mTrackPanel.Leave();
		if (mGaragePanel.gameObject.activeSelf) mGaragePanel.Leave();
		if (mResultPanel.gameObject.activeSelf) mResultPanel.Leave();

		mInGamePanel.NotResultShape();
		mSettingPanel.Enter();
		BackgroundEnter();
	}

	// リザルト開く
	public void OpenResultPanel()
	{
		if (!ChangePanel(PanelState.Result)) return;

		if (mQuitPanel.gameObject.activeSelf) mQuitPanel.Leave();
		if (mEditorPanel.gameObject.activeSelf) mEditorPanel.Leave();
		if (mSettingPanel.gameObject.activeSelf) mSettingPanel.Leave();
		if (mGaragePanel.gameObject.activeSelf) mGaragePanel.Leave();
		if (mTrackPanel.gameObject.activeSelf) mTrackPanel.Leave();

		// The result view uses ResultShape where the other panels use NotResultShape, and it also
		// needs ToDisplay after Enter.
		mInGamePanel.ResultShape();
		mResultPanel.Enter();
		mResultPanel.ToDisplay();
		BackgroundEnter();
	}

	// インゲームパネル開く
	public void OpenInGamePannel()
	{
		// Does nothing until both an initial car and an initial track are set.
		if (!StagePlayManager.Instance.kIsInitialCar) return;
		if (!StagePlayManager.Instance.kIsInitialTrack) return;

		AllCloseWithoutInGame();

		// Bypasses ChangePanel, so no delay is applied, mIsPanelChanging is untouched and
		// SelectMenu is not called.
		mPanelState = PanelState.Ingame;
		mInGamePanel.gameObject.SetActive(true);
		mInGamePanel.PlayButtonEnter();
		GoogleAnalyticsManager.instance.Screen("MAIN");
	}

	// 終了画面
	public void QuitPannel()
	{
		// On the title screen the quit action closes the application; anywhere else it opens the
		// quit panel.
		if (mPanelState == PanelState.Title)
		{
			Application.Quit();
		}
		else
		{
			if (ChangePanel(PanelState.Quit))
			{
				if (mEditorPanel.gameObject.activeSelf) mEditorPanel.Leave();
				if (mTrackPanel.gameObject.activeSelf) mTrackPanel.Leave();
				if (mGaragePanel.gameObject.activeSelf) mGaragePanel.Leave();
				if (mResultPanel.gameObject.activeSelf) mResultPanel.Leave();
				if (mSettingPanel.gameObject.activeSelf) mSettingPanel.Leave();
				// While a result is available, the in-game panel is switched out of its result
				// shape behind the quit panel.
				if (StagePlayManager.Instance.kIsEnableResult) mInGamePanel.NotResultShape();
				mQuitPanel.Enter();
				BackgroundEnter();
			}
			else
			{
				// ChangePanel refuses when the quit panel is already current or a switch is
				// pending, so pressing quit again resumes play.
				GameContinue();
			}
		}
	}

	public void GameContinue()
	{
		// Returns to the result panel when a result is available; otherwise it fades the
		// background, closes the quit panel and records the Ingame state, ignoring whether
		// ChangePanel accepted it.
		if (StagePlayManager.Instance.kIsEnableResult)
		{
			OpenResultPanel();
		}
		else
		{
			BackgroundLeave();
			mQuitPanel.Leave();
			ChangePanel(PanelState.Ingame);
		}
	}

	public void OpenUploadToCloud()
	{
		mMessagePanel.gameObject.SetActive(true);
		mMessagePanel.UploadToCloud();
	}

	public void OpenDownloadFromCloud()
	{
		mMessagePanel.gameObject.SetActive(true);
		mMessagePanel.DownloadFromCloud("--/--/---- --:--:--", "----", "--", "--");
	}

	public void RefreshWorldRank()
	{
		StringBuilder builder = new StringBuilder();
		// Track indices are zero-based, so index 0 becomes "TRACK_01" and index 11 becomes
		// "TRACK_12".
		builder.AppendFormat("TRACK_{0:00}", StagePlayManager.Instance.kSelectTrack + 1);
		GameCenterManager.LoadCurrentPlayerScore(builder.ToString(), GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
	}

	public void OpenNetworkProblem()
	{
		mMessagePanel.gameObject.SetActive(true);
		mMessagePanel.NetworkProblem();
	}

	public float Loading(bool _loading)
	{
		// Without a loading overlay, or while the in-game panel is inactive, nothing changes and 0
		// is returned.
		if (mLoading == null) return 0.0f;
		if (!mInGamePanel.gameObject.activeSelf) return 0.0f;

		kIsLoading = _loading;
		if (_loading)
		{
			NGUITweenUtil.Alpha(mLoading.gameObject, 0.0f, 1.0f);
			NGUITweenUtil.Alpha(mBackground.gameObject, 0.0f, 1.0f);
			mInGamePanel.PlayButtonLeave();
			mLoading.gameObject.SetActive(true);
		}
		else
		{
			TweenAlpha tween = NGUITweenUtil.Alpha(mLoading.gameObject, 1.0f, 0.0f);
			// The background fades from full back to the 0.5 dim level used by BackgroundEnter, not
			// to transparent.
			NGUITweenUtil.Alpha(mBackground.gameObject, 1.0f, 0.5f);
			mInGamePanel.PlayButtonEnter();

			// The loading overlay is deactivated only after its fade-out tween has had time to
			// finish.
			InvokeRealTime("LoadingHide", tween.duration);
		}
		// Returns the background fade duration just restarted above, so callers can wait for it.
		return mBackground.GetComponent<TweenAlpha>().duration;
	}

	/// <summary>
	/// Holds the last value passed to Loading while that call went past its early returns.
	/// </summary>
	public bool kIsLoading = false;

	public void LoadingHide()
	{
		mLoading.gameObject.SetActive(false);
	}

	public void BackgroundEnter()
	{
		// Fades in only when the background is hidden, so repeated Open calls do not restart the
		// fade from 0.
		if (!mBackground.gameObject.activeSelf)
		{
			mBackground.gameObject.SetActive(true);
			NGUITweenUtil.Alpha(mBackground.gameObject, 0.0f, 0.5f);
		}
	}

	public void BackgroundLeave()
	{
		// Always fades from the 0.5 dim level, and BackgroundHide deactivates the object once the
		// tween ends.
		TweenAlpha tween = NGUITweenUtil.Alpha(mBackground.gameObject, 0.5f, 0.0f);
		InvokeRealTime("BackgroundHide", tween.duration);
	}

	public void BackgroundHide()
	{
		mBackground.gameObject.SetActive(false);
	}

	public void BlockEnter(bool _show = true)
	{
		mBlock.gameObject.SetActive(true);
		// With _show false, the block is activated immediately with its image hidden and no fade.
		if (_show)
		{
			mBlockImage.gameObject.SetActive(true);
			NGUITweenUtil.Alpha(mBlockBackground.gameObject, 0.0f, 0.8f);
			NGUITweenUtil.Alpha(mBlockImage.gameObject, 0.0f, 1.0f);
		}
		else
		{
			mBlockImage.gameObject.SetActive(false);
		}
	}

	public void BlockLeave(bool _show = true)
	{
		// Pass the same _show value used with BlockEnter; false deactivates the block at once
		// without waiting.
		if (_show)
		{
			TweenAlpha tween = NGUITweenUtil.Alpha(mBlockImage.gameObject, 1.0f, 0.0f);
			NGUITweenUtil.Alpha(mBlockBackground.gameObject, 0.8f, 0.0f);

			InvokeRealTime("BlockHide", tween.duration);
		}
		else
		{
			mBlock.gameObject.SetActive(false);
		}
	}

	void BlockHide()
	{
		mBlock.gameObject.SetActive(false);
	}

	public void NoAdUpdate()
	{
		mSettingPanel.NoAdUpdate();
	}

	public void NotEnoughMoney()
	{
		mInGamePanel.NotEnoughMoney();
	}

	public void AddMoneyTween(int _addMoney)
	{
		mInGamePanel.AddMoney(_addMoney);
	}

	public void HideAdButton()
	{
		mResultPanel.HideAdButton();
	}

	public void NoticMessage(string _msg)
	{
		mInGamePanel.Notic(_msg);
	}

	public void NewTrack(bool _show)
	{
		mInGamePanel.NewTrack(_show);
	}

	// 新型チェック
	public void NewCarOpenCheck()
	{
		int coin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(StrDef.MY_COIN);
		int newCarCount = 0;

		for (int i = 0; i < DB.kCarInfoList.Count; i++)
		{
			DB.CarInfo carInfo = DB.kCarInfoList[i];
			// A car is counted when its class condition is met, its prefab key is 0, and it is
			// affordable; for example, 500 coins and an unowned car priced 300 counts as one.
			if (!mGaragePanel.IsBuyClassCondition(carInfo.classLevel))
			{
				continue;
			}
			if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(carInfo.prefab) == 0)
			{
				if (coin >= carInfo.price)
				{
					++newCarCount;
				}
			}
		}
		mInGamePanel.NewCar(newCarCount);
	}

	/// <summary>
	/// Calls a parameterless method on this GameObject by name through SendMessage once delay
	/// seconds of unscaled time have passed, unlike Invoke, which waits on scaled time.
	/// </summary>
	public void InvokeRealTime(string functionName, float delay)
	{
		StartCoroutine(InvokeRealTimeHelper(functionName, delay));
	}

	private IEnumerator InvokeRealTimeHelper(string functionName, float delay)
	{
		float timeElapsed = 0f;
		// When delay is 0 or less, the loop is skipped and the message is sent synchronously
		// inside the StartCoroutine call.
		while (timeElapsed < delay)
		{
			timeElapsed += Time.unscaledDeltaTime;
			yield return null;
		}
		SendMessage(functionName);
	}

}
