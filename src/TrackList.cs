/*
 * Root that holds the placed track pieces. Start renames it and moves it to the world origin.
 * Prepare registers it with HierarchyMember, gives the start and finish pieces to
 * StagePlayManager, places the player on the start piece, and totals the track length up to the
 * finish. Reset reactivates hidden objects and stops each piece's animation.
 */
using System;
using UnityEngine;

public class TrackList : MonoBehaviour
{
    [HideInInspector]
    public Track.Shape kSelectAddTrackShape = 0;

    [HideInInspector]
    public Track.Shape editorSelectAddTrackShape = Track.Shape.None;
    [HideInInspector]
    public Track.Shape editorSelectAddTrackStrainShape = Track.Shape.None;
    [HideInInspector]
    public Track.Shape editorSelectAddTrackExShape = Track.Shape.None;

    void Start()
    {
        this.name = "TrackList";
        this.transform.position = Vector3.zero;
        this.transform.rotation = Quaternion.identity;
    }

    void Update()
    {
    }

    /// <summary>
    /// Children whose names do not follow the "Track" + index form break the finish-index parse and
    /// the Find in TrackSizeCalculator.
    /// </summary>
    public void Prepare()
    {
        HierarchyMember.instance._TrackList = this;

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Track track = this.transform.GetChild(i).GetComponent<Track>();

			if (track == null)
			{
				continue;
			}

            if (track.kShape == Track.Shape.Flat_Start)
            {
                StagePlayManager.Instance.kStartTrack = track;
                // The player's current track becomes the start piece's transform, so the player
                // must already be registered in HierarchyMember when Prepare runs.
                HierarchyMember.instance._Player.kCurrentTrack = track.transform;
            }

            if (track.kShape == Track.Shape.Flat_Finish)
            {
                StagePlayManager.Instance.kFinishTrack = track;

                string trackName = track.name;
                // For "Track12", removing "Track" leaves 12, and the sizes of Track0 through
                // Track11 are summed. The finish piece's own size is not counted.
                int curTrackIndex = int.Parse(trackName.Replace("Track", string.Empty));

                TrackSizeCalculator(curTrackIndex);
            }
        }


    }

    private void TrackSizeCalculator(int _finishIndex)
    {
        // Zeroed first, so calling Prepare again does not add onto an old total.
        StagePlayManager.Instance.kTotalTrackSize = 0;
        for (int index = 0; index < _finishIndex; index++)
        {
            Track track = HierarchyMember.instance._TrackList.transform.Find("Track" + index).GetComponent<Track>();

            StagePlayManager.Instance.kTotalTrackSize += track.kTrackSize;
        }
    }

    public void Reset()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Track track = this.transform.GetChild(i).GetComponent<Track>();

            if (track == null)
            {
                continue;
            }

            for (int j = 0; j < track.kHideList.Count; j++)
            {
                track.kHideList[j].SetActive(true);
            }

            track.StopAnimation();
        }
    }

}
