/*
 * Applies the chosen app theme, then colours the status bar to match the page background. The
 * colour comes from the merged Colors.xaml dictionary, using the key suffixed Dark or Light.
 */
using System.Linq;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Helpers;
using Xamarin.Forms;

namespace Obleza.Helpers
{
	public static class ThemeHelper
	{
		public static void SetTheme(Theme theme)
		{
			// A Theme value outside these three cases leaves UserAppTheme as it was.
			switch (theme)
			{
				case Theme.Default:
					Application.Current.UserAppTheme = OSAppTheme.Unspecified;
					break;
				case Theme.Light:
					Application.Current.UserAppTheme = OSAppTheme.Light;
					break;
				case Theme.Dark:
					Application.Current.UserAppTheme = OSAppTheme.Dark;
					break;
			}

			// If no merged dictionary's source contains "Styles/Colors.xaml", the status bar is
			// left unchanged.
			var resources = Application.Current.Resources.MergedDictionaries.Where(md => md.Source.OriginalString.Contains("Styles/Colors.xaml")).FirstOrDefault();

			if (resources != null)
			{
				var stringVariant = string.Empty;
				var isDark = Application.Current.RequestedTheme == OSAppTheme.Dark;
				
				if (isDark)
					stringVariant = "Dark";
				else
					stringVariant = "Light";

				var environment = DependencyService.Get<Contracts.Interfaces.Helpers.IEnvironment>();
				// If no IEnvironment is registered, the null-conditional call skips setting the
				// status bar.
				environment?.SetStatusBarColor((Color)resources[$"PageBackground_{stringVariant}"], isDark);
			}

		}
	}
}
