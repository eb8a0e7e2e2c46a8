/*
 * Boots the stage: Awake applies the saved quality level, loads DB and starts a coroutine that
 * prepares HierarchyMember and then clears the object pools, while Start hides debug objects
 * outside develop mode.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageManager : MonoBehaviour 
{
    public bool kDevelopMode = false;
    public static StageManager Instance;

    public bool kUseKeyboard = true;

	// Use this for initialization
	void Awake ()
    {
        Instance = this;

        // Quality level 3 is used when no value has been saved.
        var qualityIndex = PlayerPrefs.GetInt(StrDef.SETTING_QUALITYLEVEL, 3);       

        QualitySettings.SetQualityLevel(qualityIndex);

        DB.Load();
        StartCoroutine(UpdatePrepare());

    }

    void Start()
    {
        if (kDevelopMode == false)
        {
            GameObject.Find("2D UI/InGamePannel/PlayInfomation/Editor").SetActive(false);
            GameObject.Find("FPS").SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    IEnumerator UpdatePrepare()
    {
        // Each check waits once rather than looping, so the later steps run after at most that
        // single delay.
        if (ObjectPoolManager.instance == null || HierarchyMember.instance == null)
            yield return new WaitForSeconds(0.1f);

        HierarchyMember.instance.Prepare();

        if (!HierarchyMember.instance.IsPrepareDone())
        {
            yield return new WaitForSeconds(1.1f);
        }

        ObjectPoolManager.instance.Prepare();
    }

    public void MemoryUpdate()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
