using System;
using System.Collections.Generic;

namespace Melsatra.Threading
{
    /// <summary>
    /// Queues work from any thread and runs it on the thread that calls Update (MainThread pumps it
    /// from FixedUpdate). Work queued while Update runs waits for the next Update.
    /// </summary>
    public class InvokePump
    {
        private readonly object _lock = new object();
        private List<Action> _queue = new List<Action>();

        public void BeginInvoke(Action action)
        {
            lock (_lock)
            {
                _queue.Add(action);
            }
        }

        public void Update()
        {
            List<Action> due;
            lock (_lock)
            {
                due = _queue;
                _queue = new List<Action>();
            }
            foreach (var action in due)
            {
                action();
            }
        }
    }
}
