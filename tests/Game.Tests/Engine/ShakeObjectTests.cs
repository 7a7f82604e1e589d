using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Engine
{
    public class ShakeObjectTests
    {
        /// <summary>Records the z angle (in -180..180) every frame.</summary>
        private class Probe : MonoBehaviour
        {
            public float Min, Max, Last;

            void LateUpdate()
            {
                Last = (transform.rotation.eulerAngles.z + 180f) % 360f - 180f;
                Min = Mathf.Min(Min, Last);
                Max = Mathf.Max(Max, Last);
            }
        }

        [Fact]
        public void ShakesBothWaysThenRestsAtZeroDuringTheDelay()
        {
            Probe probe = null;
            Runner.Boot(() =>
            {
                var go = new GameObject("Shaking");
                go.SetActive(false);
                var shake = go.AddComponent<ShakeObject>();
                shake._shakePeriod = 1f;
                shake._delay = 10f;
                probe = go.AddComponent<Probe>();
                go.SetActive(true);
            });
            Runner.RunFor(2.5f);
            Assert.InRange(probe.Min, -10.01f, -5f);
            Assert.InRange(probe.Max, 5f, 10.01f);
            Assert.Equal(0f, probe.Last, 3);
        }
    }
}
