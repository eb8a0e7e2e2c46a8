/*
 * Runs one-time save-data migrations on ObscuredPrefs. Each block is guarded by its own flag,
 * resets the selected car to 0, opens a track when its mission value is positive, and sets the
 * flag last so later calls skip it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// セーブデータパッチクラス
/// </summary>
public class PatchUpdate
{
	public static void Apply()
	{
		if (!ObscuredPrefs.GetBool(StrDef.UPDATE_EXTREME, false))
		{
			ObscuredPrefs.SetInt(StrDef.MY_SELECT_CAR, 0);
			// The key is the prefab name of entry 34 in DB.kTrackInfoList plus the TRACK_MISSION
			// suffix; a positive stored value unlocks that entry's openTrack key.
			int exCleared = ObscuredPrefs.GetInt(DB.kTrackInfoList[34].prefab + StrDef.TRACK_MISSION);
			if (exCleared > 0)
			{
				ObscuredPrefs.SetInt(DB.kTrackInfoList[34].openTrack, 1);
			}
			ObscuredPrefs.SetBool(StrDef.UPDATE_EXTREME, true);
		}

		if (!ObscuredPrefs.GetBool(StrDef.UPDATE_2015_09_13, false))
		{
			ObscuredPrefs.SetInt(StrDef.MY_SELECT_CAR, 0);
			int exCleared = ObscuredPrefs.GetInt(DB.kTrackInfoList[38].prefab + StrDef.TRACK_MISSION);
			if (exCleared > 0)
			{
				ObscuredPrefs.SetInt(DB.kTrackInfoList[38].openTrack, 1);
			}
			ObscuredPrefs.SetBool(StrDef.UPDATE_2015_09_13, true);
		}
	}
}
