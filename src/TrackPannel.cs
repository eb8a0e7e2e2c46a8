/*
 * Drives a horizontally scrolling track-selection panel. Start fills each grid item once with its
 * difficulty badge, image and labels, then reads the saved track index from ObscuredPrefs.
 * OnEnable refreshes each item's unlock, selected, record and star state through SlotStateRefresh,
 * then scrolls the saved index into view. Every frame, Update works out the centered item from the
 * scroll position and shows the select button only when that track is unlocked and is not the one
 * StagePlayManager already holds. Select starts a loading delay, after which Loading commits the
 * choice; Enter and Leave slide the panel in and out.
 */
using UnityEngine;
using System.Collections;

public class TrackPannel : MonoBehaviour {
	// Scroll View
	private UIScrollView mScrollView;
	// GridManager.
	private UIGrid mScrollViewGrid;
	//select button.
	private UIButton mSelectButton;
	// current index.
	private int mCurrentSelectIndex = 1;
		
	// Use this for initialization
	void Start () {
		// Scroll View.
		mScrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
		// grid.
		mScrollViewGrid = mScrollView.transform.Find("UIGrid").GetComponent<UIGrid>();		
		// Select Button.
		mSelectButton = transform.Find("SELECT Button").GetComponent<UIButton>();
		// The button stays hidden until Update finds an unlocked, not yet selected track in the
		// center.
		mSelectButton.gameObject.SetActive(false);
		
		DocsPin.DocsData gameData = DocsPin.DocsRoot.findData("GameData");
		for (int i = 0; i < DB.kTrackInfoList.Count; i++) {
			// Items are found by the name "Item i/itemgroup", so grid children must be named by
			// their index in kTrackInfoList; a missing item makes the following Find calls throw.
			Transform itemTran = mScrollViewGrid.transform.Find("Item " + i + "/itemgroup");
			// The Easy, Medium and Hard cases only hide the other badges, so their own badge keeps
			// its scene state; the VeryHard and Extreme cases also switch their own badge on.
			switch (DB.kTrackInfoList[i].driveLevel) {
			case DB.DriveLevel.Easy:
				itemTran.Find("DifficultyMEDIUM").gameObject.SetActive(false);
				itemTran.Find("DifficultyHARD").gameObject.SetActive(false);
				itemTran.Find("DifficultyVERYHARD").gameObject.SetActive(false);
				itemTran.Find("DifficultyEXTREME").gameObject.SetActive(false);
					break;
			case DB.DriveLevel.Medium:
				itemTran.Find("DifficultyEASY").gameObject.SetActive(false);
				itemTran.Find("DifficultyHARD").gameObject.SetActive(false);
				itemTran.Find("DifficultyVERYHARD").gameObject.SetActive(false);
				itemTran.Find("DifficultyEXTREME").gameObject.SetActive(false);
					break;
			case DB.DriveLevel.Hard:
				itemTran.Find("DifficultyEASY").gameObject.SetActive(false);
				itemTran.Find("DifficultyMEDIUM").gameObject.SetActive(false);
				itemTran.Find("DifficultyVERYHARD").gameObject.SetActive(false);
				itemTran.Find("DifficultyEXTREME").gameObject.SetActive(false);
					break;
			case DB.DriveLevel.VeryHard:
				itemTran.Find("DifficultyEASY").gameObject.SetActive(false);
				itemTran.Find("DifficultyMEDIUM").gameObject.SetActive(false);
				itemTran.Find("DifficultyHARD").gameObject.SetActive(false);
				itemTran.Find("DifficultyVERYHARD").gameObject.SetActive(true);
				itemTran.Find("DifficultyEXTREME").gameObject.SetActive(false);
					break;
			case DB.DriveLevel.Extreme:
				itemTran.Find("DifficultyEASY").gameObject.SetActive(false);
				itemTran.Find("DifficultyMEDIUM").gameObject.SetActive(false);
				itemTran.Find("DifficultyHARD").gameObject.SetActive(false);
				itemTran.Find("DifficultyVERYHARD").gameObject.SetActive(false);
				itemTran.Find("DifficultyEXTREME").gameObject.SetActive(true);
					break;
			}
			itemTran.Find("TrackImage").GetComponent<UISprite>().spriteName = DB.kTrackInfoList[i].sprite;
			if (gameData != null) {
				// Name keys are 1-based, so index 0 reads "TRACK.1".
				itemTran.Find("TrackName").GetComponent<UILabel>().text = gameData.get<string>("TRACK." + (i + 1), "content");			
				Transform unlockTran = itemTran.Find("UnLock/UnlockCondition");
				if (unlockTran != null) {
					unlockTran.GetComponent<UILabel>().text = gameData.get<string>("TRACK.UNLOCK", "content");						
				}				
				itemTran.Find("TrackRecord/WorldRank/WorldRank").GetComponent<UILabel>().text = gameData.get<string>("TRACK.WORLDRANK", "content");			
				itemTran.Find("TrackRecord/BestTime/Besttime").GetComponent<UILabel>().text = gameData.get<string>("TRACK.BESTTIME", "content");			
				itemTran.Find("TrackRecord/RecordCar/RecordCar").GetComponent<UILabel>().text = gameData.get<string>("TRACK.RECORDCAR", "content");			
			} else {
				// Without GameData, the name stored in DB is used and the other record captions
				// keep their scene text.
				itemTran.Find("TrackName").GetComponent<UILabel>().text = DB.kTrackInfoList[i].name;
			}
		}
		
		// Unity calls OnEnable before Start, so on first activation mScrollView is still null and
		// OnEnable skips the scroll; the saved index is applied on later enables.
		mCurrentSelectIndex = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(StrDef.MY_SELECT_TRACK);
	}
	
	void OnEnable() {
		if (mScrollView != null) {
			SlotStateRefresh();
			
			// Scroll View 이동.
			Vector3 position = mScrollView.transform.localPosition;
			// The view moves left by index times cellWidth while the clip offset moves right by
			// the same amount, which keeps the clip region over the moved content; for example,
			// index 2 with cellWidth 400 gives x = -800 and clip.x = 800.
			position.x = -(mCurrentSelectIndex * mScrollViewGrid.cellWidth);
			mScrollView.transform.localPosition = position;
			UIPanel panel = mScrollView.GetComponent<UIPanel>();
			Vector2 clip = panel.clipOffset;
			clip.x = mCurrentSelectIndex * mScrollViewGrid.cellWidth;
			panel.clipOffset = clip;
		}
	}
	
	void Update() {
		// While loading, the selection and the button are left unchanged.
		if (UI2DManager.Instance.kIsLoading) {
			return;
		}
		
		mCurrentSelectIndex = SelectIndexUpdate();
		bool isOpenTrack = IsOpenTrack(mCurrentSelectIndex);
		if (isOpenTrack) {
			// The track the play manager already holds needs no select button.
			if (mCurrentSelectIndex == StagePlayManager.Instance.kSelectTrack) {
				mSelectButton.gameObject.SetActive(false);				
			} else {
				mSelectButton.gameObject.SetActive(true);				
			}			
		} else {
			mSelectButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 해당 여부 열림에 관해서 검증해준다.
	/// </summary>
	private bool IsOpenTrack(int _index) {
		// Indices past the track list, for example extra grid children, count as locked, and any
		// nonzero unlock value counts as open.
		if (_index >= DB.kTrackInfoList.Count) {
			return false;
		}
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(DB.kTrackInfoList[_index].prefab) == 0) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 화면 중앙에 오는 LayerPanel을 계산.
	/// </summary>
	private int SelectIndexUpdate() {
		// Item i is centered when |x| lies in [i*w - w/2, i*w + w/2); with w = 400 and x = -650,
		// |x| = 650 falls in item 1's band [200, 600) and item 2's band starts at 600.
		float half = mScrollViewGrid.cellWidth * 0.5f;
		// A scroll past half a cell to the right clamps to the first item.
		if (mScrollView.transform.localPosition.x > half) {
			return 0;
		}
		float leftBorder = mScrollViewGrid.cellWidth * mScrollViewGrid.transform.childCount - half;
		// A scroll past the last item's band to the left clamps to the last child.
		if (mScrollView.transform.localPosition.x < -leftBorder) {
			return mScrollViewGrid.transform.childCount - 1;
		}		
		for (int i = 0; i < mScrollViewGrid.transform.childCount; i++) {
			float border_1 = i * mScrollViewGrid.cellWidth - half;
			float border_2 = i * mScrollViewGrid.cellWidth + half;
			float scrollX = Mathf.Abs(mScrollView.transform.localPosition.x);
			if (border_1 <= scrollX && border_2 > scrollX) {				
				return i;
			}
		}
		// Returns 1 when no band matched.
		return 1;
	}
	
	/// <summary>
	/// 현재 Index를 중심으로 상태 갱신.
	/// </summary>
	private void SlotStateRefresh() {
		for (int i = 0; i < DB.kTrackInfoList.Count; i++) {
			DB.TrackInfo trackInfo = DB.kTrackInfoList[i];
			int isUnLock = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(trackInfo.prefab);
			Transform itemTran = mScrollViewGrid.transform.Find("Item " + i + "/itemgroup");
			// Only the value 1 hides the lock overlay, and nothing here shows it again.
			if (isUnLock == 1) {
				itemTran.Find("UnLock").gameObject.SetActive(false);				
			}
			// The marker follows the saved selection, not the item currently centered.
			if (i == CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(StrDef.MY_SELECT_TRACK)) {
				itemTran.Find("Selected").gameObject.SetActive(true);				
			} else {
				itemTran.Find("Selected").gameObject.SetActive(false);				
			}
			UILabel bestRecordLabel = itemTran.Find("TrackRecord/BestTime/MyBestTime").GetComponent<UILabel>();
			UILabel bestCarLabel = itemTran.Find("TrackRecord/RecordCar/MyBestCar").GetComponent<UILabel>();
			UILabel myWorldRankLabel = itemTran.Find("TrackRecord/WorldRank/MyWorldRank").GetComponent<UILabel>();
			
			int UID = DB.kTrackInfoList[i].UID;
			// The world rank key is built from UID, while the time, car and mission keys below are
			// prefixed with the prefab name.
			int myWorldRank = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(StrDef.TRACK_BEST_TIME_WORLD_RANK + UID);
			if (myWorldRank == 0) {
				myWorldRankLabel.text = "-";	
			} else {
				myWorldRankLabel.text = myWorldRank.ToString();	
			}
			
			string bestTimeKey = trackInfo.prefab + StrDef.TRACK_BEST_TIME;
			string bestCarKey = trackInfo.prefab + StrDef.TRACK_BEST_CAR;
			string bestCarIndexKey = trackInfo.prefab + StrDef.TRACK_BEST_CAR_INDEX;
			float bestRecord = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat(bestTimeKey);
			string bestCarString = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(bestCarKey);
			int bestCarIndex = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(bestCarIndexKey);
			// A best time of zero means no record, so both the time and car labels show "-".
			if (bestRecord == 0) {
				bestRecordLabel.text = "-";
				bestCarLabel.text = "-";
			} else {
				bestRecordLabel.text = StringUtil.FloatToTime(bestRecord);			
				DocsPin.DocsData gameData = DocsPin.DocsRoot.findData("GameData");
				// A nonzero car index is looked up as "CAR.<index>" in GameData; otherwise the
				// stored car string is shown.
				if (bestCarIndex != 0 && gameData != null) {
					bestCarLabel.text = gameData.get<string>("CAR." + bestCarIndex, "content");
				} else {
					bestCarLabel.text = bestCarString;
				}
			}
			int starCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(trackInfo.prefab + StrDef.TRACK_MISSION);
			// Five stars are lit from the left; starCount 3 turns on the fronts of Star0 to Star2
			// and turns off Star3 and Star4.
			for (int j = 0; j < 5; j++) {
				Transform frontTran = itemTran.Find("Mission/Grid/Star" + j + "/Front");
				if (starCount > j) {
					frontTran.gameObject.SetActive(true);
				} else {
					frontTran.gameObject.SetActive(false);					
				}
			}
		}
	}
	
	/// <summary>
	/// 해당 트랙을 선택한다.
	/// </summary>
	public void Select() {
		// Loading(true) returns the delay that Invoke waits before committing the track, so the
		// commit uses whatever mCurrentSelectIndex holds when the delay ends.
		Invoke("Loading", UI2DManager.Instance.Loading(true));
		mSelectButton.gameObject.SetActive(false);
		GoogleAnalyticsManager.instance.Select("TRACK", mCurrentSelectIndex);
	}
	
	private void Loading() {
		// Once the track is committed, SlotStateRefresh moves the Selected marker, but only if the
		// new index has already been saved under MY_SELECT_TRACK, which is the key it reads.
		StagePlayManager.Instance.SetSelectTrack(mCurrentSelectIndex);
		SlotStateRefresh();
	}
	
	/// <summary>
	/// 메인의 Pannel 이 실행 될때.
	/// </summary>
	public void Enter() {
		gameObject.SetActive(true);
		// The panel slides in from x = 580 to the origin.
		NGUITweenUtil.Position(gameObject, new Vector3(580f, 0f, 0f), new Vector3(0f, 0f, 0f));
		GoogleAnalyticsManager.instance.Screen("TRACKCHOICE");
	}
	
	/// <summary>
	/// 메인 Pannel 이 모두 꺼질때.
	/// </summary>
	public void Leave() {
		// The panel slides out to x = -580, the opposite side from where Enter brings it in.
		TweenPosition tween = NGUITweenUtil.Position(gameObject, new Vector3(0f, 0f, 0f), new Vector3(-580f, 0f, 0f));
		// The panel is hidden only after the tween finishes, and the wait uses unscaled time so it
		// still ends when the time scale is zero.
		InvokeRealTime("Hide", tween.duration);
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
	
	public void InvokeRealTime(string functionName, float delay) {
		StartCoroutine(InvokeRealTimeHelper(functionName, delay));
	}
	
	private IEnumerator InvokeRealTimeHelper(string functionName, float delay) {
		float timeElapsed = 0;
		// Unscaled frame time is added up until it reaches the delay, and the loop yields once per
		// frame.
		while (timeElapsed < delay) {
			timeElapsed += Time.unscaledDeltaTime;
			yield return null;
		}
		// SendMessage calls the method by name on this GameObject, so the string must match a
		// method such as "Hide".
		SendMessage(functionName);
	}
	
}
