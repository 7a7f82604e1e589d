namespace Melsatra.EventService
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The events running on the event server, and the server's clock.
    /// </summary>
    public interface IEventService
    {
        void Init(string gameCode, Action<bool> cb);

        void GetActiveEventInfo(Action<List<ServerEventInfo>> cb, bool forceUpdate = false);

        long GetNowServerTime();
    }
}
