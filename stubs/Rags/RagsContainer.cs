// Stand-in for the Rags library's instance container: it holds the instances registered by type.
using System;
using System.Collections.Generic;

namespace Rags
{
    public class RagsContainer
    {
        public static RagsContainer Default { get; } = new RagsContainer();

        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void RegisterInstance<T>(T instance)
        {
            _instances[typeof(T)] = instance;
        }

        public T Resolve<T>()
        {
            return TryResolve(typeof(T), out var instance) ? (T)instance : default;
        }

        public bool TryResolve(Type type, out object instance)
        {
            return _instances.TryGetValue(type, out instance);
        }
    }
}
