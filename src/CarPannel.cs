/*
 * Keeps a speed gauge attached to the player's car on every frame. Once a player and its "UIPivot"
 * child are cached, the panel copies the pivot's position and rotation, fills the gauge sprite
 * with current velocity over maximum velocity, and shows that ratio as a whole percent. The gauge
 * is hidden while the player is finished.
 */
using System.Text;
using UnityEngine;

public class CarPannel : MonoBehaviour
{
	UISprite mVelocityGaugeSpr;
	UILabel mVelocityGaugeLabel;

    Transform mPlayerCarUIPivot = null;

    Transform mVelocityGauge;

    Player mPlayer = null;

    StringBuilder m3DUIString = new StringBuilder();

	void Start()
	{
        mVelocityGaugeSpr = transform.Find("VelocityGauge/Foreground").GetComponent<UISprite>();
        mVelocityGaugeLabel = transform.Find("VelocityGauge/Label").GetComponent<UILabel>();
        mVelocityGauge = transform.Find("VelocityGauge");
	}

    void LateUpdate()
    {
        // Setup is lazy and spread over several frames. The first frame that finds a player only
        // stores it, and a later frame stores the pivot; only after both does the gauge follow the
        // car and fill.
        if (mPlayer == null)
        {
            mPlayer = HierarchyMember.instance._Player;
            return;
        }

        if (mPlayer.kIsFinish)
        {
            mVelocityGauge.gameObject.SetActive(false);
            return;
        }
        else
        {
            mVelocityGauge.gameObject.SetActive(true);
        }

        if (mPlayerCarUIPivot == null)
        {
            mPlayerCarUIPivot = HierarchyMember.instance._Player.transform.Find("UIPivot");
            return;
        }
        else
        {
            transform.position = mPlayerCarUIPivot.position;
            transform.rotation = mPlayerCarUIPivot.rotation;
        }

		// The stored MAX_VELOCITY bonus, which the editor panel changes in 0.1 steps, widens the
		// scale. For example, a base of 10 plus a bonus of 2.5 at speed 6 gives 6 / 12.5 = 0.48.
		float maxVelocity = mPlayer.kMaxVelocity + PlayerPrefs.GetFloat("MAX_VELOCITY");
		mVelocityGaugeSpr.fillAmount = mPlayer.kCurrentVelocity / maxVelocity;

        // 스피드 정보출력
        int perCent = (int)(mVelocityGaugeSpr.fillAmount * 100);
         // The percent truncates toward zero, so a fill of 0.487 shows "48%". The reused builder
         // is emptied before each append.
         m3DUIString.Remove(0, m3DUIString.Length);
         m3DUIString.Append(perCent.ToString() + "%");
         mVelocityGaugeLabel.text = m3DUIString.ToString();
    }

}
