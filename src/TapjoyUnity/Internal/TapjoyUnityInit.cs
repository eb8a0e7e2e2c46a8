using UnityEngine;
using TapjoyUnity.Internal;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        void Awake()
        {
#if UNITY_ANDROID
			ApiBindingAndroid.Install();
#endif
        }
    }
}
