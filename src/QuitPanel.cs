/*
 * Pause/quit dialog. Enter slides it in, saves the current time scale and then freezes time, game
 * pause and sound. Leave slides it out and waits in real time before calling Hide, which restores
 * all three.
 */
using UnityEngine;
using System.Collections;

public class QuitPanel : MonoBehaviour
{
    float mCurrentTimeScale = 1.0f;

    void Start ()
    {
    }

    void Update ()
    {
    }

    public void GameQuit()
    {
        Application.Quit();
    }

    public void GameContinue()
    {
        UI2DManager.Instance.GameContinue();
    }

    public void Enter()
    {
        gameObject.SetActive(true);
        NGUITweenUtil.Position(gameObject, new Vector3(580.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f));
        gameObject.SetActive(true);
        // The scale is saved before it is set to 0 so Hide can put back the previous value.
        mCurrentTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;
        StagePlayManager.Instance.kIsPause = true;
        SoundManager.instance.Pause(true, false);
    }

    public void Leave()
    {
        TweenPosition tweenPosition = NGUITweenUtil.Position(gameObject, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-580.0f, 0.0f, 0.0f));
        // The delay must use real time because Time.timeScale is still 0 here, so a scaled Invoke
        // would never fire.
        InvokeRealTime("Hide", tweenPosition.duration);
    }

    /// <summary>
    /// Public so SendMessage can call it by name.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        Time.timeScale = mCurrentTimeScale;
        StagePlayManager.Instance.kIsPause = false;
        SoundManager.instance.Continue();
    }


    #region Time.timescale = 0 영향없는 Invoke
    public void InvokeRealTime(string functionName, float delay)
    {
        StartCoroutine(InvokeRealTimeHelper(functionName, delay));
    }

    IEnumerator InvokeRealTimeHelper(string functionName, float delay)
    {
        float timeElapsed = 0f;
        while (timeElapsed < delay)
        {
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        SendMessage(functionName);
    }
    #endregion
}
