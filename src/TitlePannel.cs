/*
 * Runs the title screen. It swaps in the localized title sprite while keeping its layout size, and
 * shows the tap-to-play prompt once the car, the track and the main camera are ready, connecting
 * the Google Play manager the first time that happens.
 */
using UnityEngine;

using DocsPin;

public class TitlePannel : MonoBehaviour {
	private GameObject mTapToPlay;
    private bool IsPlayGameConnected = false;
    
    #region 외부함수
    void Awake () {
        // -1 leaves the frame rate at the platform default.
        Application.targetFrameRate = -1;

		this.mTapToPlay = this.transform.Find("TapToPlay").gameObject;
		this.mTapToPlay.SetActive(false);
    }

    void Start () {
        DocsData GameData = DocsPin.DocsRoot.findData("GameData");
        if (GameData != null) {
            UISprite title = this.transform.Find("TitleMain").gameObject.GetComponent<UISprite>();
            // MakePixelPerfect resizes the sprite to the new image, so the old size is saved here
            // and put back afterwards.
            int Height = title.height;
            int Width = title.width;
            title.spriteName = GameData.get<string>("TITLE.SPRITE", "content");
            title.MakePixelPerfect();
            title.height = Height;
            title.width = Width;
            UILabel tapToPlayLabel = this.mTapToPlay.GetComponent<UILabel>();
            tapToPlayLabel.text = GameData.get<string>("TITLE.TOUCHSCREEN", "content");

        	GoogleAnalyticsManager.instance.Screen("TITLE");
        }
    }

    void Update() {
    	// Checked every frame until the car, the track and the camera are ready; the flag limits
    	// the Google Play connect call to once per panel instance.
    	if (StagePlayManager.Instance.kIsInitialCar && 
    		StagePlayManager.Instance.kIsInitialTrack && 
    		StagePlayManager.Instance.kMainCamera.gameObject.activeSelf) {

			this.mTapToPlay.SetActive(true);

            if (!IsPlayGameConnected) {
                StoreGameAssistManager.instance.GooglePlayManagerConnect();
				IsPlayGameConnected = true;
            }
		}
    }
    #endregion
}
