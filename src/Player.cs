using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's car: steering from the keys or a touch, its speed, and its way along the course's
/// segments. It falls off a turn that it leaves without the handle turned at least half way into it.
/// </summary>
public class Player : MonoBehaviour
{
	// Base values from the car; the editor panel's offsets in PlayerPrefs are added where they are used.
	public float kMaxVelocity;
	public float kMinVelocity;
	public float kAcceleration;
	public float kBreak;
	public float kCurve;

	public float kCurrentVelocity;
	public float kHandleAngle;
	public bool kIsFinish;
	public bool kIsFallen;
	public Transform kCurrentTrack;

	/// <summary>Distance covered since the start, in track units (1.0 = 10 m).</summary>
	public float kDriveDistance;

	float mTrackDistance;
	int mSteer;

	// Steering of each frame of the last race, replayed in a record run.
	List<int> mSteerLog = new List<int>();
	int mLogIndex;

	void Update()
	{
		StagePlayManager stage = StagePlayManager.Instance;
		if (!stage.kIsPlay || stage.kIsPause || kIsFinish || kIsFallen) return;

		int steer;
		if (stage.kIsRecord)
		{
			steer = mLogIndex < mSteerLog.Count ? mSteerLog[mLogIndex++] : 0;
		}
		else
		{
			steer = ReadSteer();
			mSteerLog.Add(steer);
		}

		if (steer != 0)
		{
			SoundManager.instance.Skid(true, steer > 0);
		}
		if (mSteer != 0 && mSteer != steer)
		{
			SoundManager.instance.Skid(false, mSteer > 0);
		}
		mSteer = steer;

		float curve = kCurve + PlayerPrefs.GetFloat("WHEEL_SENSITIVITY");
		float handleSpeed = GameSetDef.MAX_HANDLE_ANGLE / GameSetDef.HANDLE_TIME_SCALE * (1.0f + curve);
		kHandleAngle = Mathf.MoveTowards(kHandleAngle, steer * GameSetDef.MAX_HANDLE_ANGLE, handleSpeed * Time.deltaTime);

		float maxVelocity = kMaxVelocity + PlayerPrefs.GetFloat("MAX_VELOCITY");
		float minVelocity = kMinVelocity + PlayerPrefs.GetFloat("MIN_VELOCITY");
		float acceleration = kAcceleration + PlayerPrefs.GetFloat("ACCELATION");
		float breakAbility = kBreak + PlayerPrefs.GetFloat("BREAK_ABILITY");
		if (steer != 0)
		{
			float rate = kCurrentVelocity > minVelocity ? breakAbility : acceleration;
			kCurrentVelocity = Mathf.MoveTowards(kCurrentVelocity, minVelocity, rate * Time.deltaTime);
		}
		else
		{
			kCurrentVelocity = Mathf.MoveTowards(kCurrentVelocity, maxVelocity, acceleration * Time.deltaTime);
		}

		Drive(kCurrentVelocity * Time.deltaTime);
		if (kIsFinish || kIsFallen)
		{
			StopSkid();
		}
	}

	// At the end of a run and back at the start, the skid stops as when the handle is let go.
	public void StopSkid()
	{
		if (mSteer != 0)
		{
			SoundManager.instance.Skid(false, mSteer > 0);
		}
		mSteer = 0;
	}

	// -1 left, 1 right, 0 none.
	int ReadSteer()
	{
		if (StageManager.Instance.kUseKeyboard)
		{
			if (Input.GetKey(KeyCode.LeftArrow)) return -1;
			if (Input.GetKey(KeyCode.RightArrow)) return 1;
			return 0;
		}
		if (Input.touchCount == 0) return 0;
		return Input.GetTouch(0).position.x < Screen.width * 0.5f ? -1 : 1;
	}

	void Drive(float _distance)
	{
		kDriveDistance += _distance;
		mTrackDistance += _distance;

		Track track = kCurrentTrack.GetComponent<Track>();
		while (mTrackDistance >= track.kTrackSize && !kIsFinish)
		{
			int side = TurnSide(track.kShape);
			if (side != 0 && kHandleAngle * side < GameSetDef.MAX_HANDLE_ANGLE * 0.5f)
			{
				kIsFallen = true;
				break;
			}

			mTrackDistance -= track.kTrackSize;
			int index = int.Parse(track.name.Replace("Track", string.Empty));
			track = track.transform.parent.Find("Track" + (index + 1)).GetComponent<Track>();
			kCurrentTrack = track.transform;

			if (track.kExtremeTrackLink != null)
			{
				track.kExtremeTrackLink.StartAnimation();
			}
			if (track.kShape == Track.Shape.Flat_Finish)
			{
				kIsFinish = true;
			}
		}

		transform.localPosition = new Vector3(0.0f, 0.0f, kDriveDistance * 10.0f);
	}

	// -1 for a left turn, 1 for a right turn, 0 for any other segment.
	static int TurnSide(Track.Shape _shape)
	{
		switch (_shape)
		{
			case Track.Shape.Flat_Left:
			case Track.Shape.Down_Left:
			case Track.Shape.Up_Left:
			case Track.Shape.Flat_Left_Ex:
			case Track.Shape.Down_Left_Ex:
			case Track.Shape.Up_Left_Ex:
				return -1;
			case Track.Shape.Flat_Right:
			case Track.Shape.Down_Right:
			case Track.Shape.Up_Right:
			case Track.Shape.Flat_Right_Ex:
			case Track.Shape.Down_Right_Ex:
			case Track.Shape.Up_Right_Ex:
				return 1;
		}
		return 0;
	}

	/// <summary>
	/// Back at the start of the course, at rest. The steering log is kept for a record run.
	/// </summary>
	public void UpLift()
	{
		kCurrentTrack = StagePlayManager.Instance.kStartTrack.transform;
		kCurrentVelocity = 0.0f;
		kHandleAngle = 0.0f;
		kDriveDistance = 0.0f;
		mTrackDistance = 0.0f;
		kIsFinish = false;
		kIsFallen = false;
		StopSkid();
		mLogIndex = 0;
		if (!StagePlayManager.Instance.kIsRecord)
		{
			mSteerLog.Clear();
		}
		transform.localPosition = Vector3.zero;
	}
}
