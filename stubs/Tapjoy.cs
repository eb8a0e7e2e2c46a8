// Stand-in for the Tapjoy ads and offers SDK (TapjoyUnity). Not Tapjoy, and no service is reached:
// Connect succeeds at once, and placements hold no content.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		/// <summary>
		/// Never raised by this stub.
		/// </summary>
		public static event Action OnConnectFailure;

		public static bool IsConnected { get; private set; }

		public static void Connect()
		{
			IsConnected = true;
			if (OnConnectSuccess != null) OnConnectSuccess();
		}

		/// <summary>
		/// Sends nothing, whereas the real SDK reports the event to the Tapjoy service.
		/// </summary>
		public static void TrackEvent(string category, string name, string parameter) { }
	}

	public class TJActionRequest
	{
		public void Completed() { }
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		readonly string mName;

		TJPlacement(string name) { mName = name; }

		public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }

		public string GetName() { return mName; }

		public bool IsContentAvailable() { return false; }
	}

	public abstract class TapjoyRuntimeCallbacks
	{
		public virtual string GetFyberUserId() { return null; }
	}
}
