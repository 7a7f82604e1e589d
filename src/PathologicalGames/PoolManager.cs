using UnityEngine;
using Object = UnityEngine.Object;
using PathologicalGames;

namespace PathologicalGames
{
    /// <summary>
    ///	Use this to manage your SpawnPool
    /// </summary>
    public static class PoolManager
    {
        /// <summary>
        /// A dictionary of Pools for spawning and pooling GameObject instances.
        /// This can also receive KeyValue changed events when pools are
        /// Added or Destroyed via PoolManager.Pools.Created and
        /// PoolManager.Pools.Destroyed.
        /// Event: PoolManager.Pools.Created
        /// Event: PoolManager.Pools.Destroyed
        /// /// </summary>
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public static class PoolManagerUtils
    {
        internal static void SetActive(GameObject obj, bool state)
        {
            obj.SetActive(state);
        }

        /// <summary>
        /// This is false when any parent is inactive, even if the object's own active flag is set.
        /// </summary>
        internal static bool activeInHierarchy(GameObject obj)
        {
            return obj.activeInHierarchy;
        }
    }
}
