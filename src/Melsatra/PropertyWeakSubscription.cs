/*
 * Turns a lambda that reads a property into a PropertyChanged filter. The expression is never run;
 * only the name of the member it reads is kept, and a handler that compares against that name is
 * attached to the source. The one-action overload wraps its callback and forwards to the state
 * overload.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Melsatra
{
    public static class PropertyWeakSubscription
    {
        /// <summary>
        /// Calls onChanged each time the source raises PropertyChanged for the property that the
        /// expression reads; disposing the result unsubscribes.
        /// </summary>
        public static IDisposable Subscribe<TSource, TProperty>(this TSource source, Expression<Func<TProperty>> property, Action onChanged)
            where TSource : INotifyPropertyChanged
        {
            if (onChanged == null)
                throw new ArgumentNullException("onChanged");
            // The wrapper ignores the state it is given, so null is passed only to match the other
            // overload.
            return Subscribe(source, property, s => onChanged(), null);
        }

        /// <summary>
        /// As above, handing the given state to onChanged.
        /// </summary>
        public static IDisposable Subscribe<TSource, TProperty>(this TSource source, Expression<Func<TProperty>> property, Action<object> onChanged, object state)
            where TSource : INotifyPropertyChanged
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (property == null)
                throw new ArgumentNullException("property");
            if (onChanged == null)
                throw new ArgumentNullException("onChanged");
            // A lambda such as () => investor.InvestorAmount has a member-access body. A constant
            // or a method call is rejected here.
            var member = property.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must read a property.", "property");
            var propertyName = member.Member.Name;
            PropertyChangedEventHandler handler = delegate(object s, PropertyChangedEventArgs e)
            {
                // A null or empty PropertyName means every property changed, so that case fires
                // too.
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName)
                    onChanged(state);
            };
            source.PropertyChanged += handler;
            // Removing the subscription needs this same handler instance, which the lambda
            // captures.
            return new DisposeAction<INotifyPropertyChanged>(source, s => s.PropertyChanged -= handler);
        }
    }
}
