/*
 * Stores one object per type, keyed by the generic argument rather than the object's runtime type,
 * so a value registered as an interface must be resolved by that interface. Registering again
 * replaces the value. Resolve throws KeyNotFoundException when nothing is registered, while
 * TryResolve returns false.
 */
namespace Melsatra
{
    using System;
    using System.Collections.Generic;

    public static class SC
    {
        private static Dictionary<Type, object> singletons = new Dictionary<Type, object> ();

        public static T Resolve<T>() where T : class
        {
            return singletons [typeof(T)] as T;
        }

        public static bool TryResolve<T>(out T res) where T : class
        {
            object s = null;
            if (singletons.TryGetValue(typeof(T), out s)) {
                res = s as T;
                return true;
            } else {
                res = null;
                return false;
            }
        }

        public static void RegisterSingleton<T>(T singleton) {
            singletons [typeof(T)] = singleton;
        }
    }
}
