/*
 * Describes one track piece: its shape, a length derived from that shape in Awake, a list of
 * objects to hide, and two lists of parts that slide between two local positions. Start snaps
 * every animated part to its start position, and it empties both lists unless the shape is one of
 * the nine Ex shapes. StartAnimation arms the parts with staggered delays from GameSetDef, and
 * Update moves them each frame. StopAnimation snaps them back and clears their progress so they
 * can run again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Track : MonoBehaviour
{
    public enum PositionChange
    {
        None = 0,
        Side_Out,
        Side_In,
        Down_Out,
        Down_In,
        Center_One_Out,
        Center_Three_Out,
    }

    public enum Shape
    {
		/// <summary>
		/// None is -1, so Flat_Long is 0. TrackList's kSelectAddTrackShape default of 0 therefore
		/// means Flat_Long.
		/// </summary>
		None = -1,
		Flat_Long,
		Flat_Short,
		Flat_Left,
		Flat_Right,
		Flat_To_Up,
		Flat_To_Down,
		Flat_Down,
		Flat_Up,
		Down_To_Flat,
		Up_To_Flat,
        Down_Left,
        Down_Right,
        Up_Left,
        Up_Right,
		Flat_Start,
		Flat_Finish,
		Flat_Narrow_Center,	
		Flat_Narrow_Right,
		Flat_Narrow_Left,
		Flat_Narrow,
		Flat_Wide_Center,
		Flat_Wide_Right,
		Flat_Wide_Left,
        Flat_Long_Ex,
        Flat_Down_Ex,
        Flat_Up_Ex,
        Flat_Left_Ex,
        Flat_Right_Ex,
        Down_Left_Ex,
        Down_Right_Ex,
        Up_Left_Ex,
        Up_Right_Ex,
    }

    [HideInInspector]
    public Track kExtremeTrackLink;

    [HideInInspector]
    public int editorTriggerTrack;
    private bool mIsAnimationUpdate = false;

    [HideInInspector]
    public Shape kShape;

    [HideInInspector]
    public PositionChange kLeftTransform;
    [HideInInspector]
    public PositionChange kRightTransform;

    StoreGameAssistManager StoreGameAssist;

    
    /// <summary>
    /// Per-part animation state. The index sets the part's place in the stagger, the from and to
    /// fields are local positions, and the cur fields and isComplete hold progress that
    /// StopAnimation clears.
    /// </summary>
    [System.Serializable]
    public class AnimationInfo
    {
        public Transform target;
        public int index;
        public float curRuntime;
        public float totalRuntime;
        public float curDelay;
        public float totalDelay;
        public Vector3 fromPosition;
        public Vector3 toPosition;
        public bool isComplete;
    }

    [HideInInspector]
    public List<AnimationInfo> kLeftAnimationList = new List<AnimationInfo>();
    [HideInInspector]
    public List<AnimationInfo> kRightAnimationList = new List<AnimationInfo>();

    /// <summary>
    /// Awake overwrites this for every shape in its switch. Shapes not listed there, such as None,
    /// keep the field's existing value.
    /// </summary>
    [HideInInspector]
    public float kTrackSize = 1.0f; // 1.0f => 10m
    /// <summary>
    /// TrackList.Reset sets every object in this list active again.
    /// </summary>
    public List<GameObject> kHideList = new List<GameObject>();

    void Awake()
    {
        // 아이폰 IOS9 버그패치
        Application.targetFrameRate = 300;

        // track size calculator
        switch (kShape)
        {
            // Sizes by shape. Long, straight sloped, start and finish pieces are 3.5. Flat turns
            // and narrow or wide side pieces are 1.5. Short and transition pieces are 1.0. Sloped
            // turns and Flat_Narrow are 5.0. TrackList adds these sizes up to the finish.
            case Shape.Flat_Long:
            case Shape.Flat_Down:
            case Shape.Flat_Up:
            case Shape.Flat_Start:
            case Shape.Flat_Finish:

            case Shape.Flat_Long_Ex:
            case Shape.Flat_Down_Ex:
            case Shape.Flat_Up_Ex:
                kTrackSize = 3.5f;
                break;

            case Shape.Flat_Left:
            case Shape.Flat_Right:

            case Shape.Flat_Left_Ex:
            case Shape.Flat_Right_Ex:
                kTrackSize = 1.5f;
                break;

            case Shape.Flat_Short:
            case Shape.Flat_To_Up:
            case Shape.Flat_To_Down:
            case Shape.Down_To_Flat:
            case Shape.Up_To_Flat:
                kTrackSize = 1.0f;
                break;

            case Shape.Down_Left:
            case Shape.Down_Right:
            case Shape.Up_Left:
            case Shape.Up_Right:

            case Shape.Down_Left_Ex:
            case Shape.Down_Right_Ex:
            case Shape.Up_Left_Ex:
            case Shape.Up_Right_Ex:
                kTrackSize = 5.0f;
                break;

            case Shape.Flat_Narrow_Center:
            case Shape.Flat_Narrow_Right:
            case Shape.Flat_Narrow_Left:
            case Shape.Flat_Wide_Center:
            case Shape.Flat_Wide_Right:
            case Shape.Flat_Wide_Left:
                kTrackSize = 1.5f;
                break;
            case Shape.Flat_Narrow:
                kTrackSize = 5.0f;
                break;
        }
    }

    void Start()
    {
        // Extreme Track은 트랙이동 없음
        if (kShape != Shape.Flat_Long_Ex
            && kShape != Shape.Flat_Down_Ex
            && kShape != Shape.Flat_Up_Ex
            && kShape != Shape.Flat_Left_Ex
            && kShape != Shape.Flat_Right_Ex
            && kShape != Shape.Down_Right_Ex
            && kShape != Shape.Down_Left_Ex
            && kShape != Shape.Up_Left_Ex
            && kShape != Shape.Up_Right_Ex)
        {
            // Non-Ex pieces are left with empty lists here, so for them the loops in Update,
            // StartAnimation and StopAnimation do nothing.
            kLeftAnimationList.Clear();
            kRightAnimationList.Clear();
        }

        for (int i = 0; i < kLeftAnimationList.Count; i++)
        {
            AnimationInfo animInfo = kLeftAnimationList[i];
            // Puts each part at its start position before any animation runs, so the piece begins
            // in its from state.
            animInfo.target.localPosition = animInfo.fromPosition;
        }

        for (int i = 0; i < kRightAnimationList.Count; i++)
        {
            AnimationInfo animInfo = kRightAnimationList[i];
            animInfo.target.localPosition = animInfo.fromPosition;
        }
    }

    void Update()
    {
        // Parts move only between a StartAnimation call and a StopAnimation call.
        if (mIsAnimationUpdate)
        {
            float deltaTime = Time.deltaTime;

            for (int i = 0; i < kLeftAnimationList.Count; i++)
            {
                AnimationInfo animInfo = kLeftAnimationList[i];
                if (animInfo.isComplete)
                {
                    continue;
                }

                // Delay and run time both add scaled Time.deltaTime. A part waits until curDelay
                // reaches totalDelay and then moves. For example, with a move time of 0.5, a part
                // that has run for 0.25 s has ratio 0.5 and sits halfway.
                animInfo.curDelay += deltaTime;
                if (animInfo.curDelay >= animInfo.totalDelay)
                {
                    animInfo.curRuntime += deltaTime;
                    float ratio = animInfo.curRuntime / animInfo.totalRuntime;
                    // Clamping to 1 lands the part exactly on toPosition, and isComplete skips it
                    // on later frames until StopAnimation clears the flag.
                    if (ratio > 1.0f)
                    {
                        ratio = 1.0f;
                        animInfo.isComplete = true;
                    }

                    animInfo.target.localPosition = Vector3.Lerp(animInfo.fromPosition, animInfo.toPosition, ratio);
                }
            }

            // Right-side parts step exactly as the left-side parts above.
            for (int i = 0; i < kRightAnimationList.Count; i++)
            {
                AnimationInfo animInfo = kRightAnimationList[i];
                if (animInfo.isComplete)
                {
                    continue;
                }

                animInfo.curDelay += deltaTime;
                if (animInfo.curDelay >= animInfo.totalDelay)
                {
                    animInfo.curRuntime += deltaTime;
                    float ratio = animInfo.curRuntime / animInfo.totalRuntime;
                    if (ratio > 1.0f)
                    {
                        ratio = 1.0f;
                        animInfo.isComplete = true;
                    }

                    animInfo.target.localPosition = Vector3.Lerp(animInfo.fromPosition, animInfo.toPosition, ratio);
                }
            }
        }
    }

    public void StartAnimation()
    {
        mIsAnimationUpdate = true;
        for (int i = 0; i < kLeftAnimationList.Count; i++)
        {
            AnimationInfo animInfo = kLeftAnimationList[i];
            // The stagger grows with index: index 0 starts at once, and index 2 waits twice
            // EX_TRACK_DELAY_TIME. Progress is not reset here, so StopAnimation must run before a
            // second StartAnimation for finished parts to replay.
            animInfo.totalDelay = animInfo.index * GameSetDef.EX_TRACK_DELAY_TIME;
            animInfo.totalRuntime = GameSetDef.EX_TRACK_MOVE_TIME;
        }

        for (int i = 0; i < kRightAnimationList.Count; i++)
        {
            AnimationInfo animInfo = kRightAnimationList[i];
            animInfo.totalDelay = animInfo.index * GameSetDef.EX_TRACK_DELAY_TIME;
            animInfo.totalRuntime = GameSetDef.EX_TRACK_MOVE_TIME;
        }
      
    }
         
    public void StopAnimation()
    {
        mIsAnimationUpdate = false;
        for (int i = 0; i < kLeftAnimationList.Count; i++)
        {
            // Snapping back and zeroing progress lets the next StartAnimation run each part from
            // the beginning.
            kLeftAnimationList[i].target.localPosition = kLeftAnimationList[i].fromPosition;
            kLeftAnimationList[i].curRuntime = 0.0f;
            kLeftAnimationList[i].curDelay = 0.0f;
            kLeftAnimationList[i].isComplete = false;
        }

        for (int i = 0; i < kRightAnimationList.Count; i++)
        {
            kRightAnimationList[i].target.localPosition = kRightAnimationList[i].fromPosition;
            kRightAnimationList[i].curRuntime = 0.0f;
            kRightAnimationList[i].curDelay = 0.0f;
            kRightAnimationList[i].isComplete = false;
        }
    }
}
