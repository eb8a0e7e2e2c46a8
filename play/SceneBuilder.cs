using UnityEngine;

/// <summary>
/// Does the scene load's part: makes the objects that the game's scripts look up, with the game's
/// components on them, in an order that satisfies what each Awake and Start reads. Course and car
/// prefabs are engine assets, not in the sources: each track and each car gets a placeholder.
/// </summary>
public static class SceneBuilder
{
	public const float FRAME = 1.0f / 30.0f;

	public static void Build(bool _developMode)
	{
		GameObject camera = new GameObject("PlayerCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<PlayerCamera>();

		GameObject player = new GameObject("Player");
		player.AddComponent<Player>();
		player.transform.Find("UIPivot").localPosition = new Vector3(0.0f, 1.5f, 0.0f);

		GameObject stage = new GameObject("StageManager");
		stage.AddComponent<HierarchyMember>();
		stage.AddComponent<ObjectPoolManager>();
		stage.AddComponent<StagePlayManager>();
		stage.AddComponent<StageManager>().kDevelopMode = _developMode;

		new GameObject("FPS").AddComponent<FPSDisplay>();
		GameObject log = new GameObject("Log");
		log.AddComponent<UILabel>().maxLineCount = 5;
		log.AddComponent<LogManager>();

		SoundManager sound = new GameObject("Sound").AddComponent<SoundManager>();
		sound.kBGMSuffleList = new AudioClip[] { new AudioClip { name = "BGM0" }, new AudioClip { name = "BGM1" }, new AudioClip { name = "BGM2" } };

		new GameObject("GoogleAnalyticsManager").AddComponent<GoogleAnalyticsManager>();
		new GameObject("IAPManager").AddComponent<IAPManager>();
		new GameObject("StoreGameAssistManager").AddComponent<StoreGameAssistManager>();
		new GameObject("AdsManager").AddComponent<AdsManager>();

		GameObject ui2D = new GameObject("2D UI");
		Panel<TitlePannel>(ui2D, "TitlePannel");
		Panel<ResultPannel>(ui2D, "ResultPannel");
		Panel<InGamePannel>(ui2D, "InGamePannel");
		Panel<SettingPannel>(ui2D, "SettingPannel");
		Panel<TrackPannel>(ui2D, "TrackPannel");
		Panel<GaragePannel>(ui2D, "GaragePannel");
		Panel<EditorPannel>(ui2D, "EditorPannel");
		Panel<MessagePanel>(ui2D, "MessagePanel");
		Panel<QuitPanel>(ui2D, "QuitPanel");
		ui2D.AddComponent<UI2DManager>();

		GameObject ui3D = new GameObject("3D UI");
		ui3D.AddComponent<UI3DManager>();
		Panel<CarPannel>(ui3D, "CarPannel");

		for (int i = 0; i < DB.kTrackInfoList.Count; i++)
		{
			BuildCourse(DB.kTrackInfoList[i]);
		}
		for (int i = 0; i < DB.kCarInfoList.Count; i++)
		{
			BuildCar(DB.kCarInfoList[i]);
		}
	}

	/// <summary>A blank car model: two front wheels that swing a few degrees.</summary>
	static void BuildCar(DB.CarInfo _info)
	{
		GameObject car = EngineHost.CreateAsset(_info.prefab);
		foreach (string wheel in new[] { "FrontWheelLeft", "FrontWheelRight" })
		{
			Wheels wheels = car.transform.Find(wheel).gameObject.AddComponent<Wheels>();
			wheels._Angle = 5.0f;
			wheels._Period = 1.0f;
		}
	}

	static void Panel<T>(GameObject _parent, string _name) where T : Component
	{
		_parent.transform.Find(_name).gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Start, straight, left, right and finish; an extreme course uses the _Ex shapes, and entering
	/// its straight slides the left turn's side piece in.
	/// </summary>
	static void BuildCourse(DB.TrackInfo _info)
	{
		bool extreme = _info.driveLevel == DB.DriveLevel.Extreme;
		GameObject course = EngineHost.CreateAsset(_info.prefab);
		course.AddComponent<TrackList>();

		Track.Shape[] shapes = {
			Track.Shape.Flat_Start,
			extreme ? Track.Shape.Flat_Long_Ex : Track.Shape.Flat_Long,
			extreme ? Track.Shape.Flat_Left_Ex : Track.Shape.Flat_Left,
			extreme ? Track.Shape.Flat_Right_Ex : Track.Shape.Flat_Right,
			Track.Shape.Flat_Finish };
		Track[] tracks = new Track[shapes.Length];
		for (int i = 0; i < shapes.Length; i++)
		{
			tracks[i] = course.transform.Find("Track" + i).gameObject.AddComponent<Track>();
			tracks[i].kShape = shapes[i];
		}

		if (extreme)
		{
			tracks[1].kExtremeTrackLink = tracks[2];
			Track.AnimationInfo side = new Track.AnimationInfo();
			side.target = tracks[2].transform.Find("Side");
			side.fromPosition = new Vector3(-10.0f, 0.0f, 0.0f);
			side.toPosition = Vector3.zero;
			tracks[2].kLeftAnimationList.Add(side);
		}
	}
}
