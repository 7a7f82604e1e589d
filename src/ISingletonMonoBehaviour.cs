#region Namespaces

using UnityEngine;

#endregion

/// <summary>
/// Lets us know whether or not to destroy the <b>gameObject</b> on Awake
/// </summary>
/// Used by the <see cref="MonoBehaviourActivator"/> for example, when we check if a
/// <see cref="MonoBehaviourActivator"/> instance exists in the scene, but
/// we don't consider a newly instantiated one an actual instance, that's because
/// it is possible for MonoBehaviours to get split (copied) over all the different
/// contexts, when that happens we only destroy the <b>gameObject</b>
/// if <see cref="ISingletonMonoBehaviour.isSingletonObject"/> is set to <c>True</c>
internal interface ISingletonMonoBehaviour
{
    /// <summary>
    /// Must be answerable on Awake, since it decides whether this gameObject is destroyed there.
    /// </summary>
    bool isSingletonObject { get; }
}
