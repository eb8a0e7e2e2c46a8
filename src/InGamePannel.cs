/*
 * Drives the in-race HUD and main-menu overlay: Awake caches child widgets by hierarchy path and
 * hides the optional parts, and Update runs every frame to advance the notice banner, the Ready/Go
 * countdown, the coin counter tween, the lap-time text and the progress marker. Public methods are
 * called by other game code at phase changes. ReadyToStart and RecordStart slide the menu and play
 * button out, while PlayEnd slides them back in. Delayed follow-ups go through InvokeRealTime, so
 * they still fire while Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using DocsPin;
using CodeStage.AntiCheat.ObscuredTypes;
public class InGamePannel : MonoBehaviour
{
    public enum NoticState
    {
        None,
        Open,
        Maintain,
        Close
    }

    UILabel mTimeLabel;
    UILabel mMyMoneyLabel;
    UILabel mReadyLabel;
    UIButton mPlayButton;
    UISprite mPlayInfoBackground;
    UIButton mResultButton;
    UIButton mStopButton;
    GameObject mNoticMessage;
    UISprite mNoticMessageSpr;
    UILabel mNoticMessageLabel;
    GameObject mMainMenu;
    Transform mPlayInfomation;

    //TouchGuide
    UILabel mLeftTouchLabel;
    UILabel mRightTouchLabel;
    UISprite mCenterTouchSpr;

    //New
    GameObject mTrackNew;
    GameObject mCarNew;

    //Progress
    UISprite mProgressCurrent;
    /// <summary>
    /// Local x of the progress marker at 0%, read once in Awake from the marker's starting
    /// position.
    /// </summary>
    float mProgressZeroPoint = 0;
    /// <summary>
    /// Distance the marker travels from 0% to 100%, taken as twice the distance of the zero point
    /// from the bar's centre.
    /// </summary>
    float mProgressTotalLength = 0;

    UISprite mSettingBackgroundSpr;
    UISprite mGarageBackgroundSpr;
    UISprite mTrackBackgroundSpr;

    //Time
    float mReadyTime = 2;
    StringBuilder m2DUIString = new StringBuilder();

    //Coin Up
    float mCurAddMoneyTweenTime = 0.0f;
    float mTotalAddMoneyTweenTime = 1.0f;
    bool mIsAddMoneyTween = false;
    /// <summary>
    /// Start and end values of the coin counter animation. AddMoney sets them, and Update
    /// interpolates between them.
    /// </summary>
    int mMyOldMoney = 0;
    int mMyCurMoney = 0;

    Color lightGreen = new Color(0.2274509804f, 1.0f, 0.2274509804f);
    Color lightBlue = new Color(0.3921568627f, 0.3921568627f, 1.0f);
    Color lightYellow = Color.yellow;

    //Notic Message
    string mMessage = "";
    NoticState mNoticState = NoticState.None;
    float mCurNoticTime;
    /// <summary>
    /// Seconds the notice text stays fully shown, between the 0.3 s open and the 0.3 s close of the
    /// banner.
    /// </summary>
    float mTotalNoticTime = 4.0f;

    float mButtonSelectSize = 1.25f;

    void Awake()
    {
        mLeftTouchLabel = transform.Find("LeftTouchLabel").GetComponent<UILabel>();
        mRightTouchLabel = transform.Find("RightTouchLabel").GetComponent<UILabel>();
        mCenterTouchSpr = transform.Find("Center").GetComponent<UISprite>();

        mLeftTouchLabel.gameObject.SetActive(false);
        mRightTouchLabel.gameObject.SetActive(false);
        mCenterTouchSpr.gameObject.SetActive(false);


        mSettingBackgroundSpr = transform.Find("MainMenu/Setting/Background").GetComponent<UISprite>();
        mGarageBackgroundSpr = transform.Find("MainMenu/Garage/Background").GetComponent<UISprite>();
        mTrackBackgroundSpr = transform.Find("MainMenu/Track/Background").GetComponent<UISprite>();

        mPlayInfoBackground = transform.Find("PlayInfomation/Background").GetComponent<UISprite>();
        mTimeLabel = transform.Find("PlayInfomation/Time").GetComponent<UILabel>();
        mMyMoneyLabel = transform.Find("PlayInfomation/Money").GetComponent<UILabel>();
        // The money label's shake tween is turned off here so it only plays when NotEnoughMoney
        // starts it.
        mMyMoneyLabel.GetComponent<TweenPosition>().enabled = false;
        
        mProgressCurrent = transform.Find("PlayInfomation/Progress/Current").GetComponent<UISprite>();
        mProgressZeroPoint = mProgressCurrent.transform.localPosition.x;
        // Example: a marker starting at x = -200 gives a length of 400, so 100% puts it at +200.
        // This assumes the bar is centred on its parent.
        mProgressTotalLength = Mathf.Abs(mProgressZeroPoint) * 2;


        mNoticMessage = this.transform.Find("NoticMessage").gameObject;
        mNoticMessageSpr = this.transform.Find("NoticMessage/Background").GetComponent<UISprite>();
        mNoticMessageLabel = this.transform.Find("NoticMessage/Label").GetComponent<UILabel>();

        mNoticMessageLabel.text = string.Empty;
        mNoticMessage.SetActive(false);

        mResultButton = transform.Find("PlayInfomation/Result").GetComponent<UIButton>();
        mResultButton.gameObject.SetActive(false);

        mReadyLabel = transform.Find("Ready").GetComponent<UILabel>();
        mReadyLabel.enabled = false;

        mPlayButton = transform.Find("Play").GetComponent<UIButton>();
        transform.Find("Play/Label").GetComponent<TweenPosition>().enabled = false;
        mMainMenu = transform.Find("MainMenu").gameObject;
        mStopButton = transform.Find("Stop").GetComponent<UIButton>();
        mStopButton.gameObject.SetActive(false);
        mPlayInfomation = transform.Find("PlayInfomation");
        mPlayInfomation.GetComponent<TweenPosition>().enabled = false;

        mTrackNew = transform.Find("MainMenu/Track/Label").gameObject;
        mTrackNew.SetActive(false);

        mCarNew = transform.Find("MainMenu/Garage/Notice").gameObject;
        mCarNew.SetActive(false);
    }

    void Start()
    {
        // If the "GameData" table is not found, the labels keep the text set in the prefab.
        DocsData GameData = DocsRoot.findData("GameData");
        if (GameData != null)
        {
            mPlayButton = transform.Find("Play").GetComponent<UIButton>();
            transform.Find("Play/Label").GetComponent<UILabel>().text = GameData.get<string>("MAIN.GORACE", "content");
            transform.Find("NoticMessage/Label").GetComponent<UILabel>().text = GameData.get<string>("TRACK.NEWCOURSE", "content");
        }
    }

    /// <summary>남은시간 표시</summary>
    void Update ()
    {
        NoticMessageUpdate();

        // 카운트 다운
        if (mReadyLabel.enabled)
        {
            mReadyTime -= Time.deltaTime;
            mReadyLabel.text = "Ready";
            if (mReadyTime < 1.0f)
            {
                // This call runs on every frame while the countdown is below one second and the
                // label is still enabled, not only once.
                StagePlayManager.Instance.PlayStart();
                mReadyLabel.text = "Go!";
            }
            if (mReadyTime < 0.0f)
            {
                mReadyLabel.enabled = false;
            }
        }

        // While the tween runs the label shows the interpolated value. Example: old 100, new 150,
        // 0.5 s into the 1 s tween gives (int)Lerp = 125. Once it ends, the label reads the stored
        // MY_COIN value again.
        if (mIsAddMoneyTween)
        {
            mCurAddMoneyTweenTime += Time.deltaTime;
            if (mCurAddMoneyTweenTime > mTotalAddMoneyTweenTime)
            {
                // Clamping to the total time makes the last frame land exactly on mMyCurMoney.
                mCurAddMoneyTweenTime = mTotalAddMoneyTweenTime;
                mIsAddMoneyTween = false;
            }

            int number = (int)Mathf.Lerp(mMyOldMoney, mMyCurMoney, mCurAddMoneyTweenTime / mTotalAddMoneyTweenTime);
            mMyMoneyLabel.text = number.ToString();
        }
        else
        {
            mMyMoneyLabel.text = ObscuredPrefs.GetInt(StrDef.MY_COIN).ToString();
        }

        // 시간
        m2DUIString.Remove(0, m2DUIString.Length);
        int min = (int)(StagePlayManager.Instance.kPlayTimeLab / 60);
        int sec = (int)(StagePlayManager.Instance.kPlayTimeLab - min * 60);
        // Example: 75.456 s gives min 1, sec 15 and hundredth (int)45.6 = 45, shown as "1:15:45".
        // Minutes are not zero-padded.
        int hundredth = (int)((StagePlayManager.Instance.kPlayTimeLab - min * 60 - sec) *100);
		m2DUIString.Append(min + ":");
		m2DUIString.AppendFormat("{0:00}:", sec);
		m2DUIString.AppendFormat("{0:00}", hundredth);
        mTimeLabel.text = m2DUIString.ToString();

        // 프로그래스바.
        if (StagePlayManager.Instance.kCurrentTrackSize == 0)
        {
            SetTrackProgress(0);
        }
        else if (StagePlayManager.Instance.kIsPlay || StagePlayManager.Instance.kIsRecord)
        {
            float currentSize = StagePlayManager.Instance.kCurrentTrackSize;
            float totalSize = StagePlayManager.Instance.kTotalTrackSize;

            // Progress is rounded down to whole tens. Example: 37/100 gives (int)3.7 = 3, then
            // 30%.
            int percent = (int)((currentSize / totalSize) * 10) * 10;
            SetTrackProgress(percent);
        } 
        else
        {
            SetTrackProgress(0);
        }
    }

    /// <summary>
    /// Starts the animated count from the stored coin value toward stored + _addMoney, clamped at
    /// 0. It only changes what the label shows and does not write ObscuredPrefs.
    /// </summary>
    public void AddMoney(int _addMoney)
    {
        mCurAddMoneyTweenTime = 0.0f;
        mIsAddMoneyTween = true;
        mMyOldMoney = ObscuredPrefs.GetInt(StrDef.MY_COIN);

        if (mMyOldMoney + _addMoney < 0)
            mMyCurMoney = 0;
        else
            mMyCurMoney = mMyOldMoney + _addMoney;
    }

    public void PlayButtonEnter()
    {
        // The collider is re-enabled here because PlayButtonLeave turns it off.
        mPlayButton.gameObject.SetActive(true);
        mPlayButton.GetComponent<BoxCollider>().enabled = true;
        NGUITweenUtil.Position(mPlayButton.transform.Find("Label").gameObject, new Vector3(-320.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f));
        NGUITweenUtil.Alpha(mPlayButton.transform.Find("BG").gameObject, 0.0f, 0.5f);
    }

    public void PlayButtonLeave()
    {
        // The collider is disabled first so the button cannot be pressed during its exit slide. It
        // is deactivated once the slide's duration has passed in real time.
        mPlayButton.GetComponent<BoxCollider>().enabled = false;
        TweenPosition tweenPosition = NGUITweenUtil.Position(mPlayButton.transform.Find("Label").gameObject, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(370.0f, 0.0f, 0.0f));
        NGUITweenUtil.Alpha(mPlayButton.transform.Find("BG").gameObject, 0.5f, 0.0f);
        InvokeRealTime("PlayButtonHide", tweenPosition.duration);
    }

    /// <summary>
    /// Public so SendMessage from InvokeRealTimeHelper can reach it by name.
    /// </summary>
    public void PlayButtonHide()
    {
        mPlayButton.gameObject.SetActive(false);
    }

    public void PlayEnd()
    {
        RecordMode(false);
        ResultShape();
        PlayButtonEnter();
        // Passing true restarts the menu and info background slide-in tweens from the beginning,
        // undoing the reverse play from ReadyToStart or RecordStart.
        PositionTweenForward(mMainMenu, true);
        PositionTweenForward(mPlayInfoBackground.gameObject, true);
        UI2DManager.Instance.BackgroundEnter();

        mLeftTouchLabel.gameObject.SetActive(false);
        mRightTouchLabel.gameObject.SetActive(false);
        mCenterTouchSpr.gameObject.SetActive(false);
    }

    public void RaceShape()
    {
        mResultButton.gameObject.SetActive(false);
        mTimeLabel.gameObject.SetActive(true);
        // Slides the info block from wherever it is now back to the origin.
        NGUITweenUtil.Position(mPlayInfomation.gameObject, mPlayInfomation.transform.localPosition, new Vector3(0.0f, 0.0f, 0.0f));
    }

    public void ResultShape()
    {
        mTimeLabel.gameObject.SetActive(true);
        mResultButton.gameObject.SetActive(false);
        NGUITweenUtil.Position(mPlayInfomation.gameObject, mPlayInfomation.transform.localPosition, new Vector3(0.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// Hides the time and raises the info block to y = 29. The result button shows only when
    /// StagePlayManager reports a result is available.
    /// </summary>
    public void NotResultShape()
    {
        mTimeLabel.gameObject.SetActive(false);

        if (StagePlayManager.Instance.kIsEnableResult)
            mResultButton.gameObject.SetActive(true);
        else
            mResultButton.gameObject.SetActive(false);

        NGUITweenUtil.Position(mPlayInfomation.gameObject, mPlayInfomation.transform.localPosition, new Vector3(0.0f, 29.0f, 0.0f));
    }

    public void ReadyToStart()
    {
        mReadyTime = 2;
        // Enabling the label is what starts the countdown, since Update only counts down while the
        // label is enabled.
        mReadyLabel.enabled = true;
        RecordMode(false);
        PlayButtonLeave();
        PositionTweenForward(mMainMenu, false);
        PositionTweenForward(mPlayInfoBackground.gameObject, false);
        RaceShape();
        UI2DManager.Instance.BackgroundLeave();

        // GA
        GoogleAnalyticsManager.instance.Race(StagePlayManager.Instance.kSelectTrack, "START", StagePlayManager.Instance.kSelectCar);

        // 가이드.
        if(PlayerPrefs.GetInt(StrDef.MY_PLAY_COUNT) < GameSetDef.TOUCH_DISAPPEAR_MAX_COUNT)
        {
            int count = PlayerPrefs.GetInt(StrDef.MY_PLAY_COUNT);
            PlayerPrefs.SetInt(StrDef.MY_PLAY_COUNT, count + 1);

            mLeftTouchLabel.gameObject.SetActive(true);
            mRightTouchLabel.gameObject.SetActive(true);
            mCenterTouchSpr.gameObject.SetActive(true);

            TweenAlpha tween = mLeftTouchLabel.GetComponent<TweenAlpha>();
            tween.ResetToBeginning();
            tween.PlayForward();

            tween =  mRightTouchLabel.GetComponent<TweenAlpha>();
            tween.ResetToBeginning();
            tween.PlayForward();

            tween = mCenterTouchSpr.GetComponent<TweenAlpha>();
            tween.ResetToBeginning();
            tween.PlayForward();

            Invoke("TouchGuideHide", 5.0f);
        }
    }

    /// <summary>
    /// The same exit sequence as ReadyToStart, but without the countdown, shape change, analytics
    /// or touch guide.
    /// </summary>
    public void RecordStart()
    {
        PlayButtonLeave();
        PositionTweenForward(mMainMenu, false);
        PositionTweenForward(mPlayInfoBackground.gameObject, false);
        UI2DManager.Instance.BackgroundLeave();
    }

    public void RecordMode(bool _playing)
    {
        mStopButton.gameObject.SetActive(_playing);
    }

    /// <summary>
    /// Forward resets and replays the tween from its start. Reverse plays back from the tween's
    /// current point, so calling reverse mid-slide turns it around without a jump.
    /// </summary>
    void PositionTweenForward(GameObject _obj, bool _forward)
    {
        if (_forward)
        {
            TweenPosition tweenPos = _obj.GetComponent<TweenPosition>();
            tweenPos.ResetToBeginning();
            tweenPos.PlayForward();
        }
        else
        {
            TweenPosition tweenPos = _obj.GetComponent<TweenPosition>();
            tweenPos.PlayReverse();
        }
    }

    void SetTrackProgress(int _percent)
    {
        Vector3 pos = mProgressCurrent.transform.localPosition;
        // Example: zero point -200, length 400, 30% gives -200 + 120 = -80.
        pos.x = mProgressZeroPoint + ((mProgressTotalLength * _percent) * 0.01f); 
        mProgressCurrent.transform.localPosition = pos;
    }

    void TouchGuideHide()
    {
        mLeftTouchLabel.gameObject.SetActive(false);
        mRightTouchLabel.gameObject.SetActive(false);
        mCenterTouchSpr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shakes the money label from x 40 to 48 and turns it red, then BackToColorMoney restores
    /// yellow after the tween's duration in real time.
    /// </summary>
    public void NotEnoughMoney()
    {
        TweenPosition tweenPosition = NGUITweenUtil.Position(mMyMoneyLabel.gameObject, new Vector3(40.0f, 311.0f, 0.0f), new Vector3(48.0f, 311.0f, 0.0f));
        InvokeRealTime("BackToColorMoney", tweenPosition.duration);
        mMyMoneyLabel.color = Color.red;
    }

    public void BackToColorMoney()
    {
        mMyMoneyLabel.color = Color.yellow;
    }

    /// <summary>
    /// Starts the banner at the Open phase. Calling it again while a notice is showing restarts
    /// from a zero-width banner with the new message.
    /// </summary>
    public void Notic(string _msg)
    {
        mMessage = _msg;
        mNoticState = NoticState.Open;
        mCurNoticTime = 0;

        mNoticMessage.SetActive(true);
    }

    void NoticMessageUpdate()
    {
        switch (mNoticState)
        {
            case NoticState.Open:
                float openDuration = 0.3f;
                // Unscaled time lets the banner animate while the game is paused. Example: 0.15 s
                // into the 0.3 s open gives a width of 300 of 600.
                mCurNoticTime += Time.unscaledDeltaTime;

                if (mCurNoticTime >= openDuration)
                {
                    mCurNoticTime = openDuration;
                    mNoticState = NoticState.Maintain;
                }

                float openWidth = Mathf.Lerp(0, 600, (mCurNoticTime / openDuration));
                mNoticMessageSpr.SetDimensions((int)openWidth, 60);

                // The timer is zeroed only after the final width is drawn, so the Maintain phase
                // starts counting from zero.
                if (mNoticState == NoticState.Maintain)
                {
                    mCurNoticTime = 0;
                }
                break;

            case NoticState.Maintain:
                float maintainDuration = mTotalNoticTime;
                mCurNoticTime += Time.unscaledDeltaTime;
                // The text is set only in Maintain, so it never shows while the banner is growing
                // or shrinking.
                mNoticMessageLabel.text = mMessage;
                if (mCurNoticTime >= maintainDuration)
                {
                    mCurNoticTime = maintainDuration;
                    mNoticState = NoticState.Close;
                }

                if (mNoticState == NoticState.Close)
                {
                    mNoticMessageLabel.text = string.Empty;
                    mCurNoticTime = 0;
                }
                break;

            case NoticState.Close:
                float closeDuration = 0.3f;
                mCurNoticTime += Time.unscaledDeltaTime;

                if (mCurNoticTime >= closeDuration)
                {
                    mCurNoticTime = closeDuration;
                    mNoticState = NoticState.None;
                }

                float closeWidth = Mathf.Lerp(600, 0, (mCurNoticTime / closeDuration));
                mNoticMessageSpr.SetDimensions((int)closeWidth, 60);

                if (mNoticState == NoticState.None)
                {
                    mCurNoticTime = 0;
                    // The root is deactivated only after the width reaches 0 at the end of the
                    // close.
                    mNoticMessage.SetActive(false);
                }
                break;
        }
    }

    public void NewTrack(bool _show)
    {
        mTrackNew.SetActive(_show);
    }

    /// <summary>
    /// A count of 0 hides the garage badge. Any other value, negative included, shows it with the
    /// number.
    /// </summary>
    public void NewCar(int _cnt)
    {
        if (_cnt == 0)
        {
            mCarNew.SetActive(false);
        }
        else
        {
            mCarNew.SetActive(true);
            mCarNew.transform.Find("Label").GetComponent<UILabel>().text = _cnt.ToString();
        }
    }

    /// <summary>
    /// Highlights the menu button that matches the open panel and clears the other two. States not
    /// listed here leave the colours as they were.
    /// </summary>
    public void SelectMenu(UI2DManager.PanelState _state)
    {
        switch (_state)
        {
            case UI2DManager.PanelState.Result:
            case UI2DManager.PanelState.Editor:
            case UI2DManager.PanelState.Quit:
                mSettingBackgroundSpr.color = Color.white;
                mGarageBackgroundSpr.color = Color.white;
                mTrackBackgroundSpr.color = Color.white;
                break;
            case UI2DManager.PanelState.Setting:
                mSettingBackgroundSpr.color = lightYellow;
                mGarageBackgroundSpr.color = Color.white;
                mTrackBackgroundSpr.color = Color.white;
                break;
            case UI2DManager.PanelState.Garage:
                mSettingBackgroundSpr.color = Color.white;
                mGarageBackgroundSpr.color = lightGreen;
                mTrackBackgroundSpr.color = Color.white;
                break;
            case UI2DManager.PanelState.Track:
                mSettingBackgroundSpr.color = Color.white;
                mGarageBackgroundSpr.color = Color.white;
                mTrackBackgroundSpr.color = lightBlue;
                break;
        }
    }


    #region Time.timescale = 0 영향없는 Invoke
    /// <summary>
    /// Works like Invoke but counts Time.unscaledDeltaTime, so delays still finish when
    /// Time.timeScale is 0. The named method is reached through SendMessage on this GameObject and
    /// must exist on one of its components.
    /// </summary>
    public void InvokeRealTime(string functionName, float delay)
    {
        StartCoroutine(InvokeRealTimeHelper(functionName, delay));
    }

    IEnumerator InvokeRealTimeHelper(string functionName, float delay)
    {
        float timeElapsed = 0f;
        // Checking once per frame means the call lands on the first frame after the delay, not at
        // its exact moment.
        while (timeElapsed < delay)
        {
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        SendMessage(functionName);
    }
    #endregion
}
