/// <summary>
/// Compile-time constants in three static classes: GameSetDef for handling, camera, timing and
/// reward tuning, NumDef for layer numbers, and StrDef for string keys and product identifiers.
/// Being const, each value is copied into the code that uses it, so changing one means rebuilding
/// that code too.
/// </summary>
public static class GameSetDef
{
	public const float MAX_HANDLE_ANGLE = 150f;
	public const float HANDLE_TIME_SCALE = 0.8f;
	public const float INERTIAL_SENSITIVITY = 3.5f;
	public const float CAMERA_ANGLE_TO_HANDLE = 0.075f;
	public const float CAMERA_VELOCITY_DISTANCE = 1f;
	public const float EX_TRACK_MOVE_TIME = 0.2f;
	public const float EX_TRACK_DELAY_TIME = 0.3f;
	/// <summary>
	/// The EX_ rewards are a separate set next to the plain rewards below; they match except for
	/// the mission reward, which is 0 here against 1000 there.
	/// </summary>
	public const int EX_ADD_DRIVE_PERCENT_REWARD = 5;
	public const int EX_ADD_FINISH_REWARD = 100;
	public const int EX_ADD_BEST_RECORD_REWARD = 500;
	public const int EX_ADD_MISSION_REWARD = 0;
	public const int UPGRADE_CLASS_CAR_NEED = 5;
	public const int DRIVE_PERCENT_REWARD = 5;
	public const int FINISH_REWARD = 100;
	public const int BEST_RECORD_REWARD = 500;
	public const int MISSION_REWARD = 1000;
	public const int WATCH_VIDEO_REWARD = 2000;
	public const int BUY_COIN_BUNDLE = 30000;
	public const float AD_WAIT_TIME = 200f;
	public const int TOUCH_DISAPPEAR_MAX_COUNT = 3;
}

public static class NumDef
{
	/// <summary>
	/// Layer 0 is Unity's built-in Default layer, while 8, 9 and 10 fall in the range Unity leaves
	/// for user layers.
	/// </summary>
	public const int LAYER_DEFAULT = 0;
	public const int LAYER_PLAYER = 8;
	public const int LAYER_3DUI = 9;
	public const int LAYER_2DUI = 10;
}

public static class StrDef
{
	/// <summary>
	/// Any code that reads or writes by these keys uses the exact text, including the leading
	/// backtick here, so changing a string makes that code use a different key.
	/// </summary>
	public const string MY_COIN = "`MyCoin2015";
	public const string MY_SELECT_CAR = "SelectCar";
	public const string MY_SELECT_TRACK = "SelectTrack";
	public const string MY_PLAY_COUNT = "GamePlayCount";
	public const string MY_AD_TIME = "ADTime";
	public const string SETTING_MUSIC = "Music";
	public const string SETTING_SOUND = "Sound";
	public const string SETTING_NO_AD = "NoAd";
	public const string SETTING_RATE_US = "RateUS";
	public const string SETTING_QUALITYLEVEL = "QUALITYLEVEL";
	public const string ACHIEVEMENT = "Achievement";
	public const string REWARD_STATE = "RewardState";
	public const string TRACK_BEST_TIME = "BestTime";
	public const string TRACK_BEST_CAR = "BestCar";
	public const string TRACK_BEST_CAR_INDEX = "BestCarIndex";
	public const string TRACK_BEST_TIME_WORLD_RANK = "WorldRank";
	public const string TRACK_MISSION = "Mission";
	public const string UPDATE_EXTREME = "ExtremeUpdate";
	public const string UPDATE_2015_09_13 = "2015_09_13";
	public const string TRACK = "Track";
	public const string CAR = "Car";
	/// <summary>
	/// Each platform gets its own pair of identifiers, one for removing ads and one for the coin
	/// bundle.
	/// </summary>
	public const string IAP_IOS_NOAD = "HBD_noad";
	public const string IAP_IOS_COIN = "HBD_coinbundle";
	public const string IAP_ANDROID_NOAD = "com.hbd.noad";
	public const string IAP_ANDROID_COIN = "com.hbd.coinbundle";
	public const string UPLOAD_CLOUD_DATE = "UploadCloudDate";
}
