using UnityEngine;

/// <summary>
/// Follows the player's car from behind and above, farther back the faster it goes.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
	Vector3 mOffset = new Vector3(0.0f, 3.0f, -6.0f);

	void LateUpdate()
	{
		Player player = HierarchyMember.instance._Player;
		if (player == null) return;

		// Velocity is in track units per second; 1.0 is 10 m.
		float back = player.kCurrentVelocity * 10.0f * GameSetDef.CAMERA_VELOCITY_DISTANCE;
		transform.position = player.transform.position + mOffset + new Vector3(0.0f, 0.0f, -back);
	}
}
