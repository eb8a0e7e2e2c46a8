using UnityEngine;

/// <summary>
/// I2D流管理器
/// </summary>
public class UI3DManager : MonoBehaviour
{
	//現在操作プレーヤー子
	Player mPlayer;

	/// <summary>
	/// Set in Awake and holds the most recently awoken instance.
	/// </summary>
	public static UI3DManager Instance = null;

	private void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		mPlayer = HierarchyMember.instance._Player;
	}

	// Update is called once per frame
	void Update()
	{
	}

}//class
