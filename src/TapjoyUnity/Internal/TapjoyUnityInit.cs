/*
 * Calls ApiBindingAndroid.Install from Awake, when the component first loads.
 */
using UnityEngine;

namespace TapjoyUnity.Internal
{
public sealed class TapjoyUnityInit : MonoBehaviour
{
    void Awake ()
    {
        ApiBindingAndroid.Install();
    }
}

} // namespace TapjoyUnity.Internal
