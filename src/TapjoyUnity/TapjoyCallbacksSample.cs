/*
 * Supplies a Tapjoy runtime callback that returns an empty Fyber user ID.
 */
using UnityEngine;
using TapjoyUnity;

namespace TapjoyUnity
{
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
		public override string GetFyberUserId ()
		{
			return string.Empty;
		}

    }
}
