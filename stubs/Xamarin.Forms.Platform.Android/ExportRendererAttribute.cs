// Stand-in for Xamarin.Forms.Platform.Android (Xamarin.Forms.ExportRendererAttribute): names the
// renderer of a view; with no renderers here it is only recorded in the assembly.
using System;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target)
            : base(handler, target)
        {
        }
    }
}
