// Stand-in for Shiny's ShinyHost: the registry the app resolves its Shiny services from. The host
// registers each service once at startup with Register<T>.
using System;
using System.Collections.Generic;

namespace Shiny
{
    public static class ShinyHost
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            lock (services)
            {
                services[typeof(T)] = service;
            }
        }

        public static T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        internal static object Resolve(Type type)
        {
            lock (services)
            {
                if (services.TryGetValue(type, out var service))
                {
                    return service;
                }
            }

            throw new InvalidOperationException($"ShinyHost: nothing is registered for {type.FullName}");
        }
    }
}
