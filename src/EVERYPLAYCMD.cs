/*
 * Eight command names, numbered from 0 for SHOW to 7 for SHOWSHARINGMODAL by declaration order.
 */
using UnityEngine;

public enum EVERYPLAYCMD
{
	SHOW,
	STOP,
	START,
	PAUSE,
	RESUME,
	PLAYLASTRECORDING,
	TAKETHUMBNAIL,
	SHOWSHARINGMODAL
}
