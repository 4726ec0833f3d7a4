// Stand-in for the Rags library's property injection: fills the empty public properties of an
// instance whose type is registered in the default container.
using System.Linq;

namespace Rags
{
    public static class RagsInjector
    {
        public static T InjectProperties<T>(T instance) where T : class
        {
            foreach (var property in instance.GetType().GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                if (property.GetValue(instance) == null && RagsContainer.Default.TryResolve(property.PropertyType, out var value))
                {
                    property.SetValue(instance, value);
                }
            }

            return instance;
        }
    }
}
