/*
 * Drives a garage screen with a horizontal NGUI scroll list in which grid child "Item 0" sells a
 * coin bundle and "Item N" shows car N-1 from DB.kCarInfoList. Start caches the widgets, counts
 * owned cars per class into StagePlayManager, fills each slot's labels and stat bars, and then
 * refreshes slot states; OnEnable refreshes again and scrolls back to the chosen slot on later
 * activations. Each frame, Update turns the scroll position into a slot index and shows the buy
 * button, the select button or neither. Ownership and coins live in ObscuredPrefs, with each car
 * keyed by its prefab name, and a class unlocks by owning enough cars of the class below it.
 * Select and Leave defer work through a coroutine timer that runs on unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GaragePannel : MonoBehaviour
{
	private UIScrollView mScrollView;
	private UIGrid mScrollViewGrid;
	private UIButton mSelectButton;
	private UIButton mBuyButton;
	/// <summary>
	/// Grid child index under the scroll centre: 0 is the coin bundle slot and car i of
	/// DB.kCarInfoList sits at i + 1, so every use subtracts 1 before indexing the list.
	/// </summary>
	private int mCurrentSelectIndex= 1;
	
	// new flag
	private bool mIsCClassNew= false;
	private bool mIsBClassNew= false;
	private bool mIsAClassNew= false;
	private bool mIsSClassNew= false;
	
	/// <summary>
	/// OnEnable runs before Start in Unity, so on the first activation mScrollView is still null
	/// and OnEnable skips positioning; Start refreshes the slots itself. From the second activation
	/// on, OnEnable refreshes them and restores the scroll position.
	/// </summary>
	void Start()
	{
        mBuyButton = transform.Find("BUY Button").GetComponent<UIButton>();
		// Both buttons start hidden; Update decides each frame which one, if any, to show.
		mBuyButton.gameObject.SetActive(false);
		
		mSelectButton = transform.Find("SELECT Button").GetComponent<UIButton>();
		mSelectButton.gameObject.SetActive(false);
	
		mScrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
		mScrollViewGrid = mScrollView.transform.Find("UIGrid").GetComponent<UIGrid>();
		
		// The stored car index is shifted by one to skip the coin bundle slot, so a saved value of
		// 2 starts the panel on Item 3.
		mCurrentSelectIndex = ObscuredPrefs.GetInt(StrDef.MY_SELECT_CAR)+1;
		
		// have car count
		for(int i=0 ; i < DB.kCarInfoList.Count ; i++){
			DB.CarInfo carInfo = DB.kCarInfoList[i];
			if(ObscuredPrefs.GetInt(carInfo.prefab) == 1){
				if(carInfo.classLevel == DB.CarClass.D){
					StagePlayManager.Instance.kHaveDClassCount ++;
				}
				if(carInfo.classLevel == DB.CarClass.C){
					StagePlayManager.Instance.kHaveCClassCount ++;
				}
				if(carInfo.classLevel == DB.CarClass.B){
					StagePlayManager.Instance.kHaveBClassCount ++;
				}
				if(carInfo.classLevel == DB.CarClass.A){
					StagePlayManager.Instance.kHaveAClassCount ++;
				}
				if(carInfo.classLevel == DB.CarClass.S){
					StagePlayManager.Instance.kHaveSClassCount ++;
				}
			}
		}
		
		// When the GameData sheet is not found, the localized labels keep their prefab text, but
		// prices, stat bars and car images are still set below.
		DocsPin.DocsData garageData = DocsPin.DocsRoot.findData("GameData");
		
		if(garageData != null){
			mScrollViewGrid.transform.Find("Item 0/itemgroup/UnLock/NeedCoin").GetComponent<UILabel>().text = garageData.get<string>("SHOP.MONEY", "content");
			mScrollViewGrid.transform.Find("Item 0/itemgroup/CarName").GetComponent<UILabel>().text = garageData.get<string>("CAR.COINBUNDLE", "content");
			mScrollViewGrid.transform.Find("Item 0/itemgroup/DESCRIPTION").GetComponent<UILabel>().text = garageData.get<string>("SHOP.COINBUNDLE", "content");
		}
		
		// Car i fills "Item (i+1)/itemgroup", so the grid needs one child per car plus the coin
		// bundle slot.
		for(int i=0 ; i < DB.kCarInfoList.Count ; i++){
			DB.CarInfo carInfo = DB.kCarInfoList[i];
			int itemNO= i + 1;
			Transform itemTrans= mScrollViewGrid.transform.Find("Item "+itemNO+"/itemgroup");
			
			if(garageData != null){
				itemTrans.Find("CarStatus/MaxSpeed").GetComponent<UILabel>().text = garageData.get<string>("TRACK.MAXSPEED", "content");
				itemTrans.Find("CarStatus/MinSpeed").GetComponent<UILabel>().text = garageData.get<string>("TRACK.MINSPEED", "content");
				itemTrans.Find("CarStatus/Acceleration").GetComponent<UILabel>().text = garageData.get<string>("TRACK.ACCEL", "content");
				itemTrans.Find("CarStatus/Curve").GetComponent<UILabel>().text = garageData.get<string>("TRACK.CURVE", "content");
				itemTrans.Find("CarStatus/Break").GetComponent<UILabel>().text = garageData.get<string>("TRACK.BREAK", "content");
				
				itemTrans.Find("ClassUnLock/CarUnlockCondition").GetComponent<UILabel>().text = garageData.get<string>("CAR.UNLOCK", "content");
			}
			
			if(garageData != null){
				// Car names are looked up by slot number, e.g. key "CAR.3" for list entry 2.
				itemTrans.Find("CarName").GetComponent<UILabel>().text = garageData.get<string>("CAR."+itemNO, "content");
			}
			
			itemTrans.Find("UnLock").gameObject.SetActive(true);
			itemTrans.Find("UnLock/NeedCoin").GetComponent<UILabel>().text = carInfo.price + " Coin";
			
			itemTrans.Find("Selected").gameObject.SetActive(false);
			
			// Stat levels are read on a 0 to 10 scale: a level of 7 gives a fill of 0.7.
			itemTrans.Find("CarStatus/MaxSpeed/status_fg").GetComponent<UISprite>().fillAmount = carInfo.maxSpeedLevel / 10f;
			itemTrans.Find("CarStatus/MinSpeed/status_fg").GetComponent<UISprite>().fillAmount = carInfo.minSpeedLevel / 10f;
			itemTrans.Find("CarStatus/Curve/status_fg").GetComponent<UISprite>().fillAmount = carInfo.curveLevel / 10f;
			itemTrans.Find("CarStatus/Acceleration/status_fg").GetComponent<UISprite>().fillAmount = carInfo.accelerationLevel / 10f;
			itemTrans.Find("CarStatus/Break/status_fg").GetComponent<UISprite>().fillAmount = carInfo.breakLevel / 10f;
			
			itemTrans.Find("CarImage").GetComponent<UISprite>().spriteName = carInfo.sprite;
		}
		
		SlotStateRefresh();
	}
	
	void OnEnable()
	{
		if(mScrollView != null){
			SlotStateRefresh();
			
			//設定位置
			Vector3 railPos = mScrollView.transform.localPosition;
			// Moving the panel left by index × cellWidth while shifting clipOffset right by the
			// same amount keeps the clip window in place and brings that slot into it; with index
			// 3 and a cell width of 200, x becomes -600 and clipOffset.x 600, which
			// SelectIndexUpdate maps back to 3.
			railPos.x = -(mCurrentSelectIndex * mScrollViewGrid.cellWidth);
			mScrollView.transform.localPosition = railPos;
			
			UIPanel scrollViewPanel = 	mScrollView.GetComponent<UIPanel>();
			
			Vector2 clipOffset = scrollViewPanel.clipOffset;
			clipOffset.x = mCurrentSelectIndex*mScrollViewGrid.cellWidth;
			scrollViewPanel.clipOffset = clipOffset;
		}
	}
	
	/// <summary>
	/// Resets each car slot to the locked look (UnLock shown, Selected hidden), then lets
	/// ownership, the class condition and the New flags override it. Start, OnEnable, Buy and
	/// Loading call it so the slots follow each change.
	/// </summary>
	private void SlotStateRefresh(){
		int myCoin = ObscuredPrefs.GetInt(StrDef.MY_COIN);
		
		for(int i=0 ; i < DB.kCarInfoList.Count ; i++){
			DB.CarInfo carInfo = DB.kCarInfoList[i];
			int itemNO= i + 1;
			Transform itemTrans= mScrollViewGrid.transform.Find("Item "+itemNO+"/itemgroup");
			Transform unlockTransform= itemTrans.Find("UnLock");
			Transform selectedTransform= itemTrans.Find("Selected");
			Transform newTransform= itemTrans.Find("New");
			
			unlockTransform.gameObject.SetActive(true);
			selectedTransform.gameObject.SetActive(false);
			
			UILabel needCoinLabel= unlockTransform.Find("NeedCoin").GetComponent<UILabel>();
			// Equal price and coins count as affordable, matching the <= test in Buy.
			if(carInfo.price > myCoin){
				needCoinLabel.color = Color.red;
			}else{
				needCoinLabel.color = Color.yellow;
			}
			
			//已購買
			if(ObscuredPrefs.GetInt(carInfo.prefab) == 1){
				// kSelectCar is a list index, so it is compared with i rather than the slot
				// number.
				if(i == StagePlayManager.Instance.kSelectCar){
					unlockTransform.gameObject.SetActive(false);
					selectedTransform.gameObject.SetActive(true);
				}else{
					unlockTransform.gameObject.SetActive(false);
					selectedTransform.gameObject.SetActive(false);
				}
			}
			
			//解鎖條件
			if ( IsBuyClassCondition(carInfo.classLevel) ){
				// ClassUnLock covers the slot while its class is locked, whether or not the car is
				// owned.
				itemTrans.Find("ClassUnLock").gameObject.SetActive(false);
			}else{
				itemTrans.Find("ClassUnLock").gameObject.SetActive(true);
			}
			
			//New Icon
			switch(carInfo.classLevel){
				// D needs no unlock in IsBuyClassCondition, and its slots never show the New
				// badge.
				case DB.CarClass.D:
					newTransform.gameObject.SetActive(false);
					break;
				case DB.CarClass.C:
					if(mIsCClassNew){
						newTransform.gameObject.SetActive(true);
					}else{
						newTransform.gameObject.SetActive(false);
					}
					break;
				case DB.CarClass.B:
					if(mIsBClassNew){
						newTransform.gameObject.SetActive(true);
					}else{
						newTransform.gameObject.SetActive(false);
					}
					break;
				case DB.CarClass.A:
					if(mIsAClassNew){
						newTransform.gameObject.SetActive(true);
					}else{
						newTransform.gameObject.SetActive(false);
					}
					break;
				case DB.CarClass.S:
					if(mIsSClassNew){
						newTransform.gameObject.SetActive(true);
					}else{
						newTransform.gameObject.SetActive(false);
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Returns false only for C, B, A or S when fewer than GameSetDef.UPGRADE_CLASS_CAR_NEED cars
	/// of the class directly below are owned; D and any other value pass. With a need of 5 and four
	/// B cars owned, A returns false until a fifth B car is bought.
	/// </summary>
	public bool IsBuyClassCondition(DB.CarClass _classLevel)
	{
		if(_classLevel == DB.CarClass.C && StagePlayManager.Instance.kHaveDClassCount < GameSetDef.UPGRADE_CLASS_CAR_NEED){
			return false;
		}
		if(_classLevel == DB.CarClass.B && StagePlayManager.Instance.kHaveCClassCount < GameSetDef.UPGRADE_CLASS_CAR_NEED){
			return false;
		}
		if(_classLevel == DB.CarClass.A && StagePlayManager.Instance.kHaveBClassCount < GameSetDef.UPGRADE_CLASS_CAR_NEED){
			return false;
		}
		if(_classLevel == DB.CarClass.S && StagePlayManager.Instance.kHaveAClassCount < GameSetDef.UPGRADE_CLASS_CAR_NEED){
			return false;
		}
		return true;
	}

	void Update()
	{
		// While UI2DManager reports loading, the buttons keep their last state and the index is
		// not updated.
		if ( UI2DManager.Instance.kIsLoading ){
			return;
		}
		
		mCurrentSelectIndex = SelectIndexUpdate();
		// Both buttons are hidden first so that at most one of them is visible after this frame.
		mBuyButton.gameObject.SetActive(false);
        mSelectButton.gameObject.SetActive(false);
		
		// The coin bundle slot offers buying, which Buy routes to the in-app purchase.
		if(mCurrentSelectIndex == 0){
			mBuyButton.gameObject.SetActive(true);
			return;
		}
		
        DB.CarInfo carInfo = DB.kCarInfoList[mCurrentSelectIndex-1];
        
		// An unowned car shows the buy button only when its class is unlocked, and Buy does not
		// check the class again; an owned car shows the select button unless it is already
		// selected, in which case neither button shows.
		if(ObscuredPrefs.GetInt(carInfo.prefab) == 0){
			if ( !IsBuyClassCondition(carInfo.classLevel) ){
				mBuyButton.gameObject.SetActive(false);
			}else{
				mBuyButton.gameObject.SetActive(true);
			}
		}else if(mCurrentSelectIndex-1 != StagePlayManager.Instance.kSelectCar){
			mSelectButton.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Maps the scroll x position to a grid child index with half a cell as margin: above the
	/// margin gives 0, past the far end gives the last child, otherwise i with i×w − w/2 ≤ |x| &lt;
	/// i×w + w/2. With w = 200 and x = −450, |x| = 450 lies in [300, 500), giving 2; if no range
	/// holds |x| it returns 1.
	/// </summary>
	private int SelectIndexUpdate()
	{
		float threshold = mScrollViewGrid.cellWidth*0.5f;
		if(mScrollView.transform.localPosition.x > threshold){
			return 0;
		}
		
		float offset =mScrollViewGrid.cellWidth * mScrollViewGrid.transform.childCount - threshold;
		if(mScrollView.transform.localPosition.x < -offset){
			return mScrollViewGrid.transform.childCount-1;
		}
		
		for(int i=0;i < mScrollViewGrid.transform.childCount; i++){
			float leftSide = i*mScrollViewGrid.cellWidth - threshold;
			float rightSide = i*mScrollViewGrid.cellWidth + threshold;
			float scrollX = Mathf.Abs(mScrollView.transform.localPosition.x);
			if(leftSide <= scrollX && rightSide > scrollX){
				return i;
			}
		}
		return 1;
	}
	
	/// <summary>
	/// For a car slot, the purchase goes through only if the price is at most the stored coins: it
	/// marks the prefab key owned, charges the price via SetAddMoney with a negative amount, raises
	/// the class counter and refreshes the slots; otherwise UI2DManager shows its not-enough-money
	/// message.
	/// </summary>
	public void Buy()
	{
		if(mCurrentSelectIndex == 0){
			IAPManager.instance.buyCoinBundle();
			return;
		}

        DB.CarInfo carInfo = DB.kCarInfoList[mCurrentSelectIndex-1];
        
        DocsPin.DocsData garageData = DocsPin.DocsRoot.findData("GameData");
		if(carInfo.price <= ObscuredPrefs.GetInt(StrDef.MY_COIN)){
			ObscuredPrefs.SetInt(carInfo.prefab, 1);
			
			StagePlayManager.Instance.SetAddMoney(-carInfo.price);
			// GA
			GoogleAnalyticsManager.instance.BuyCar(carInfo.UID, carInfo.price);
			
			if(carInfo.classLevel == DB.CarClass.D){
				StagePlayManager.Instance.kHaveDClassCount ++;
				
				// "==" fires the unlock notice only on the purchase that reaches five, not on
				// later ones.
				if(StagePlayManager.Instance.kHaveDClassCount == GameSetDef.UPGRADE_CLASS_CAR_NEED){
					if(garageData != null){
						UI2DManager.Instance.NoticMessage(garageData.get<string>("CAR.CCLASSOPEN", "content"));
					}else{
						UI2DManager.Instance.NoticMessage("C class car open!");
					}
					// This flag lights the New badge on the newly opened class at the
					// SlotStateRefresh ending Buy and lasts until Hide calls NewClear.
					mIsCClassNew= true;
				}
			}
			if(carInfo.classLevel == DB.CarClass.C){
				StagePlayManager.Instance.kHaveCClassCount ++;
				
				if(StagePlayManager.Instance.kHaveCClassCount == GameSetDef.UPGRADE_CLASS_CAR_NEED){
					if(garageData != null){
						UI2DManager.Instance.NoticMessage(garageData.get<string>("CAR.BCLASSOPEN", "content"));
					}else{
						UI2DManager.Instance.NoticMessage("B class car open!");
					}
					mIsBClassNew= true;
				}
			}
			if(carInfo.classLevel == DB.CarClass.B){
				StagePlayManager.Instance.kHaveBClassCount ++;
				
				if(StagePlayManager.Instance.kHaveBClassCount == GameSetDef.UPGRADE_CLASS_CAR_NEED){
					if(garageData != null){
						UI2DManager.Instance.NoticMessage(garageData.get<string>("CAR.ACLASSOPEN", "content"));
					}else{
						UI2DManager.Instance.NoticMessage("A class car open!");
					}
					mIsAClassNew= true;
				}
			}
			if(carInfo.classLevel == DB.CarClass.A){
				StagePlayManager.Instance.kHaveAClassCount ++;
				
				if(StagePlayManager.Instance.kHaveAClassCount == GameSetDef.UPGRADE_CLASS_CAR_NEED){
					if(garageData != null){
						UI2DManager.Instance.NoticMessage(garageData.get<string>("CAR.SCLASSOPEN", "content"));
					}else{
						UI2DManager.Instance.NoticMessage("S class car open!");
					}
					mIsSClassNew= true;
				}
			}
			// S purchases only raise the counter; no class depends on it in IsBuyClassCondition.
			if(carInfo.classLevel == DB.CarClass.S){
				StagePlayManager.Instance.kHaveSClassCount ++;
			}
			
			SlotStateRefresh();
			
		}else{
			UI2DManager.Instance.NotEnoughMoney();
		}
	}
	
	public void Select()
	{
		// Schedules Loading after the value returned by UI2DManager.Instance.Loading(true), taken
		// as a delay in unscaled seconds; analytics then receives the slot index, one more than
		// the car's list index.
		InvokeRealTime("Loading", UI2DManager.Instance.Loading(true));
		mSelectButton.gameObject.SetActive(false);
        
		GoogleAnalyticsManager.instance.Select("CAR", mCurrentSelectIndex);
	}
	
	/// <summary>
	/// Runs by name through InvokeRealTime: stores slot − 1 as the selected car, refreshes slots so
	/// the Selected badge moves, then calls UpLift on the player.
	/// </summary>
	private void Loading(){
		StagePlayManager.Instance.SetSelectCar(mCurrentSelectIndex-1);
		SlotStateRefresh();
		HierarchyMember.instance._Player.UpLift();
	}
	
	public void Enter()
	{
		gameObject.SetActive(true);
		// Slides the panel in from x = 580 to 0.
		NGUITweenUtil.Position(gameObject, new Vector3(580, 0, 0), new Vector3(0, 0, 0));
		
		GoogleAnalyticsManager.instance.Screen("GARAGE");
	}
	
	public void Leave()
	{
		// Slides the panel from 0 to x = −580 and deactivates it through Hide once the tween's
		// duration has passed.
		TweenPosition tweenPos= NGUITweenUtil.Position(gameObject, new Vector3(0, 0, 0), new Vector3(-580, 0, 0));
		InvokeRealTime("Hide", tweenPos.duration);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
		NewClear();
	}
	
	public void NewClear()
	{
		// Clears the four class New flags set in Buy, so badges for a newly unlocked class vanish
		// once the panel is hidden and reopened.
		mIsCClassNew= false;
		mIsBClassNew= false;
		mIsAClassNew= false;
		mIsSClassNew= false;
	}
		
	/// <summary>
	/// Calls a method of this object by name after a delay counted in unscaled time, so it still
	/// fires while Time.timeScale is 0.
	/// </summary>
	public void InvokeRealTime(string functionName, float delay) {
		StartCoroutine (InvokeRealTimeHelper (functionName, delay));
	}
	
	IEnumerator InvokeRealTimeHelper(string functionName, float delay){
		// Adds Time.unscaledDeltaTime each frame until the delay is reached, then calls the method
		// through SendMessage on this GameObject; a delay of zero or less sends it at once inside
		// StartCoroutine.
		float timeElapsed = 0;
		while (timeElapsed < delay) {
			timeElapsed += Time.unscaledDeltaTime;
			yield return null;
		}
		SendMessage(functionName);
	}
}
