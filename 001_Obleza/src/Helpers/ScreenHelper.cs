/*
 * Layout helpers for Xamarin.Forms elements and pages. It forces a re-measure through reflection
 * and sorts widths into "Normal" or "Wide" at 1080.
 */
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Obleza.Helpers
{
	public static class ScreenHelper
	{
		public static void InvalidateMeasure(VisualElement control)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}

			// Searches the declared methods of VisualElement, not public ones alone, by name. If
			// none is found, the call does nothing.
			MethodInfo invalidateMeasure = typeof(VisualElement).GetTypeInfo()
					.DeclaredMethods
					.FirstOrDefault(x => x.Name == "InvalidateMeasure");

			if (invalidateMeasure != null)
			{
				invalidateMeasure.Invoke(control, null);
			}
		}

		public static string GetScreenState(ContentPage page)
		{
			string screenState = string.Empty;

			// A width of exactly 1080 counts as "Wide", which matches IsWideScreen.
			if (page.Width < 1080)
				screenState = "Normal";
			else
				screenState = "Wide";

			return screenState;
		}

		public static bool IsWideScreen(double width)
		{
			return width >= 1080;
		}
	}
}
