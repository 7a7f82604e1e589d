using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Engine
{
    public class MainThreadTests
    {
        [Fact]
        public void QueuedCallRunsOnTheNextFixedUpdateAndNotWhileTimeIsStopped()
        {
            Runner.Boot(() => new GameObject("MainThread").AddComponent<MainThread>());
            var calls = 0;
            MainThread.Call(() => calls++);
            Assert.Equal(0, calls);
            Runner.RunFor(0.1f);
            Assert.Equal(1, calls);
            try
            {
                Time.timeScale = 0;
                MainThread.Call(() => calls++);
                Runner.RunFor(0.2f);
                Assert.Equal(1, calls);
            }
            finally
            {
                Time.timeScale = 1;
            }
            Runner.RunFor(0.1f);
            Assert.Equal(2, calls);
        }
    }
}
