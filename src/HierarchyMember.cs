/*
 * Holds scene-wide references as a singleton: Prepare looks up the player camera by name, and
 * IsPrepareDone reports whether that camera and the UI2DManager and StagePlayManager instances all
 * exist, so callers can wait before using them.
 */
using UnityEngine;

public class HierarchyMember : MonoBehaviour 
{
    [HideInInspector]
    public Player _Player;
    [HideInInspector]
    public PlayerCamera _PlayerCamera;
    [HideInInspector]
    public TrackList _TrackList;
    [HideInInspector]
    public Transform _ObjectPools;


    public static HierarchyMember instance = null;

    void Awake()
    {
        instance = this;
    }

    //StageManager에서 unity play시 참조자들을 불러옴 처음에 탐색 및 초기화 해야함 
    public void Prepare()
    {
        // A failed lookup leaves _PlayerCamera unchanged, so IsPrepareDone keeps returning false.
        GameObject _tempObj = Find("PlayerCamera");
        if (null != _tempObj)
        {
            _PlayerCamera = _tempObj.GetComponent<PlayerCamera>();
        }
    }

    public bool IsPrepareDone()
    {
        if (null == _PlayerCamera)
            return false;

        if (null == UI2DManager.Instance)
            return false;

        if (null == StagePlayManager.Instance)
            return false;

        return true;
    }

    GameObject Find(string _path)
    {
        // GameObject.Find matches active objects only.
        GameObject _finder = GameObject.Find(_path);
        if (_finder == null)
        {
            Debug.LogError(_path + "가 현재 경로에 존재 하지 않습니다.");
            return null;
        }

        return _finder;
    }
} 
