/*
 * Attaches a callback to a collection's CollectionChanged event and returns a disposable that
 * detaches it.
 */
using System;
using System.Collections.Specialized;

namespace Melsatra
{
    public static class CollectionWeakSubscription
    {
        public static IDisposable Subscribe<TSource>(this TSource source, Action<object, NotifyCollectionChangedEventArgs> onChanged)
            where TSource : INotifyCollectionChanged
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (onChanged == null)
                throw new ArgumentNullException("onChanged");
            // Wrapping onChanged in one captured delegate lets the returned disposable remove
            // exactly the instance that was added.
            NotifyCollectionChangedEventHandler handler = delegate(object s, NotifyCollectionChangedEventArgs e)
            {
                onChanged(s, e);
            };
            source.CollectionChanged += handler;
            return new DisposeAction<INotifyCollectionChanged>(source, s => s.CollectionChanged -= handler);
        }
       
    }
}
