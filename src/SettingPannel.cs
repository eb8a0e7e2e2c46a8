/*
 * Runs the settings panel: music and sound toggles, a three-step graphics quality choice, and a
 * no-ads entry shown only while no-ads has not been bought. Start caches the labels, loads
 * localized texts from the GameData table when it exists, and restores the saved quality
 * highlight. The button handlers change SoundManager or QualitySettings and then refresh the
 * matching labels. Enter and Leave slide the panel in and out, and Leave hides it after the tween
 * through the same unscaled-time delay used by the result panel.
 */
using UnityEngine;
using System.Collections;

using DocsPin;
using CodeStage.AntiCheat.ObscuredTypes;

public class SettingPannel : MonoBehaviour {
    private UILabel mMusicLabel;
    private UILabel mSoundLabel;
    private Transform mNoAD;

    private UILabel mGraphicLevel1Label;
    private UISprite mGraphicLevel1BG;

    private UILabel mGraphicLevel2Label;
    private UISprite mGraphicLevel2BG;

    private UILabel mGraphicLevel3Label;
    private UISprite mGraphicLevel3BG;

    #region 외부함수

    /// <summary>
    /// Caches the controls by hierarchy path, then sets localized texts when GameData is found.
    /// Caching must come first, because MusicSoundLabelUpdate and SelectGraphicLevelButton use
    /// these fields.
    /// </summary>
    void Start () {
        this.mGraphicLevel1Label        = this.transform.Find("Graphic/Grid/Low/Label").GetComponent<UILabel>();
        this.mGraphicLevel1BG           = this.transform.Find("Graphic/Grid/Low/Background").GetComponent<UISprite>();

        this.mGraphicLevel2Label        = this.transform.Find("Graphic/Grid/Medium/Label").GetComponent<UILabel>();
        this.mGraphicLevel2BG           = this.transform.Find("Graphic/Grid/Medium/Background").GetComponent<UISprite>();

        this.mGraphicLevel3Label        = this.transform.Find("Graphic/Grid/High/Label").GetComponent<UILabel>();
        this.mGraphicLevel3BG           = this.transform.Find("Graphic/Grid/High/Background").GetComponent<UISprite>();

        this.mMusicLabel = this.transform.Find("Music/Label").GetComponent<UILabel>();
        this.mSoundLabel = this.transform.Find("Sound/Label").GetComponent<UILabel>();
        this.mNoAD = this.transform.Find("NoAD");

        DocsData GameData = DocsPin.DocsRoot.findData("GameData");
        if (GameData != null) {
            this.transform.Find("NoAD/Label").GetComponent<UILabel>().text = GameData.get<string>("SETTING.NOAD","content");
            this.transform.Find("Restoration/Label").GetComponent<UILabel>().text = GameData.get<string>("SETTING.RESTOREPRUCHASES","content");
            this.transform.Find("Graphic/Grid/Low/Label").GetComponent<UILabel>().text = GameData.get<string>("SETTING.GRAPHICLOW","content");
            this.transform.Find("Graphic/Grid/Medium/Label").GetComponent<UILabel>().text = GameData.get<string>("SETTING.GRAPHICMEDIUM","content");
            this.transform.Find("Graphic/Grid/High/Label").GetComponent<UILabel>().text = GameData.get<string>("SETTING.GRAPHICHIGH","content");
            this.transform.Find("Graphic/Label").GetComponent<UILabel>().text = GameData.get<string>("SETTING.GRAPHIC","content");
        }

        this.transform.Find("Restoration").gameObject.SetActive(false);
        MusicSoundLabelUpdate();
        NoAdUpdate();

        // With no saved setting, the High button is highlighted. Only the highlight is restored
        // here; QualitySettings itself is not changed by this call.
        int QualityLevel = PlayerPrefs.GetInt(StrDef.SETTING_QUALITYLEVEL, 3);
        SelectGraphicLevelButton(QualityLevel);
    }

    void Update () {

    }
    #endregion

    public void Enter() { 
        gameObject.SetActive(true);
        NGUITweenUtil.Position(this.gameObject, new Vector3(580, 0, 0), new Vector3(0, 0, 0));
        GoogleAnalyticsManager.instance.Screen("SETTING");
    }

    public void Leave() { 
        TweenPosition pos = NGUITweenUtil.Position(this.gameObject, new Vector3(0, 0, 0), new Vector3(-580, 0, 0));

        this.InvokeRealTime("Hide", pos.duration);
    }

    public void Hide() { 
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Flips the SoundManager state first, so the label refresh reads the new value.
    /// </summary>
    public void Music() { 
        SoundManager.instance.SetMusic(!SoundManager.instance.kIsMusic);
        MusicSoundLabelUpdate();
    }

    public void Sound() { 
        SoundManager.instance.SetSound(!SoundManager.instance.kIsSound);
        MusicSoundLabelUpdate();
    }

    /// <summary>
    /// Low quality also forces a 720x1280 full-screen resolution. Medium and High leave the
    /// resolution as it is, so switching up after Low keeps 720x1280.
    /// </summary>
    public void GraphicLevel1() {
        PlayerPrefs.SetInt(StrDef.SETTING_QUALITYLEVEL, 1);
        QualitySettings.SetQualityLevel(1);
        Screen.SetResolution(720,1280, true);
        SelectGraphicLevelButton(1);
    }

    public void GraphicLevel2() {
        PlayerPrefs.SetInt(StrDef.SETTING_QUALITYLEVEL, 2);  
        QualitySettings.SetQualityLevel(2);
        SelectGraphicLevelButton(2);
    }

    public void GraphicLevel3() {
        PlayerPrefs.SetInt(StrDef.SETTING_QUALITYLEVEL, 3);
        QualitySettings.SetQualityLevel(3);
        SelectGraphicLevelButton(3);
    }

    /// <summary>
    /// Resets all three buttons to white, then turns the chosen one yellow. Values other than 1 to
    /// 3 leave every button white.
    /// </summary>
    private void SelectGraphicLevelButton(int _index) {
        this.mGraphicLevel1Label.color = Color.white;
        this.mGraphicLevel1BG.color = Color.white;

        this.mGraphicLevel2Label.color = Color.white;
        this.mGraphicLevel2BG.color = Color.white;

        this.mGraphicLevel3Label.color = Color.white;
        this.mGraphicLevel3BG.color = Color.white;

        switch (_index) {
            case 1 : {
                this.mGraphicLevel1Label.color = Color.yellow;
                this.mGraphicLevel1BG.color = Color.yellow;
                break;
            }
            case 2: {
                this.mGraphicLevel2Label.color = Color.yellow;
                this.mGraphicLevel2BG.color = Color.yellow;
                break; }
            case 3 : {
                this.mGraphicLevel3Label.color = Color.yellow;
                this.mGraphicLevel3BG.color = Color.yellow;
                break; }

            default :
                break;
        }
    }

    /// <summary>
    /// Uses the GameData strings when the table is found and plain English fallbacks otherwise, for
    /// each of the four on/off states.
    /// </summary>
    private void MusicSoundLabelUpdate() {
        DocsData GameData = DocsPin.DocsRoot.findData("GameData");
        if (SoundManager.instance.kIsMusic) { 
            if (GameData != null) {
                this.mMusicLabel.text = GameData.get<string>("SETTING.MUSICON","content");
            } else {
                this.mMusicLabel.text = "Music On";    
            }
        }
        else {
            if (GameData != null) {
                this.mMusicLabel.text = GameData.get<string>("SETTING.MUSICOFF","content");
            } else {
                this.mMusicLabel.text = "Music Off";    
            }
        }

        if (SoundManager.instance.kIsSound) { 
            if (GameData != null) {
                this.mSoundLabel.text = GameData.get<string>("SETTING.SOUNDON","content");
            } else {
                this.mSoundLabel.text = "Sound On";       
            }
        }
        else {
            if (GameData != null) {
                this.mSoundLabel.text = GameData.get<string>("SETTING.SOUNDOFF","content");
            } else {
                this.mSoundLabel.text = "Sound Off";    
            }
        }
    }

    /// <summary>
    /// The no-ads button is hidden only when the stored flag is exactly 1; a missing flag reads as
    /// 0 and keeps it visible.
    /// </summary>
    public void NoAdUpdate() { 
        if (ObscuredPrefs.GetInt(StrDef.SETTING_NO_AD) == 1) {
            this.mNoAD.gameObject.SetActive(false);
        } else {
            this.mNoAD.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same unscaled-time delayed call as in the result panel, used here to run Hide after the
    /// slide-out.
    /// </summary>
    public void InvokeRealTime(string functionName, float delay) {
        StartCoroutine(InvokeRealTimeHelper(functionName, delay));
    }

    private IEnumerator InvokeRealTimeHelper(string functionName, float delay) {
        float timeElapsed = 0.0f;
        while (timeElapsed < delay) {
            timeElapsed += Time.unscaledDeltaTime;

            yield return null;
        }

        SendMessage(functionName);
    }
}
