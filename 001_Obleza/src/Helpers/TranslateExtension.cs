/*
 * Looks up a XAML Text key in the embedded AppResources table for the current UI culture, and
 * returns the key itself when no entry exists.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Obleza.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Helpers
{
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		const string ResourceId = "Obleza.Resources.AppResources";
		public string Text { get; set; }
		
		/// <summary>
		/// Created once, on first use, and shared by every instance.
		/// </summary>
		private static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Text == null)
				return "";

			CultureInfo ci = CultureInfo.CurrentUICulture;
			string translation = resmgr.Value.GetString(Text, ci);
			if (translation == null)
			{
				translation = Text;
			}
			return translation;
		}
	}
}
