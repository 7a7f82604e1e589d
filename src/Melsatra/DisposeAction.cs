/*
 * Runs a given action on a stored source when disposed; every Dispose call runs it again.
 */
using System;

namespace Melsatra
{
    internal sealed class DisposeAction<T> : IDisposable
    {
        private T _source;
        private readonly Action<T> _dispose;

        public DisposeAction(T source, Action<T> dispose)
        {
            _dispose = dispose;
            _source = source;
        }

        public void Dispose()
        {
            _dispose(_source);
        }
    }
}
