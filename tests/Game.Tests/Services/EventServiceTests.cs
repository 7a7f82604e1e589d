using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melsatra.EventService;
using Stubs;
using UnityEngine;
using Xunit;

namespace Game.Tests.Services
{
    public class EventServiceTests : IDisposable
    {
        public EventServiceTests()
        {
            GameDatabase.NewSaveFolder();
            PlayerLoop.LoadScene();
            GameServer.Start();
        }

        public void Dispose()
        {
            GameServer.Stop();
        }

        [Fact]
        public void OnlyTheEventsActiveNowAreReturned()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            File.WriteAllText(GameServer.DataPath, "{\"events\":["
                + "{\"event_id\":1,\"start_time\":" + (now - 200) + ",\"start_buy_time\":" + (now - 200) + ",\"end_time\":" + (now - 100) + "},"
                + "{\"event_id\":2,\"start_time\":" + (now - 100) + ",\"start_buy_time\":" + (now + 50) + ",\"end_time\":" + (now + 100) + "},"
                + "{\"event_id\":3,\"start_time\":" + (now + 100) + ",\"start_buy_time\":" + (now + 100) + ",\"end_time\":" + (now + 200) + "}]}");
            var events = EventService.Instance;
            events.Init("ttb", null);

            List<ServerEventInfo> active = null;
            events.GetActiveEventInfo(x => active = x, true);

            var only = Assert.Single(active);
            Assert.Equal((2, now + 50, now + 100), (only.EventId, only.StartBuyTime, only.EndTime));
            Assert.InRange(events.GetNowServerTime(), now, now + 5);
        }
    }
}
