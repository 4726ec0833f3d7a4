// Stand-in for the Rags library's theming: it keeps the theme dictionaries and applies the
// initial theme to the application (its light or dark appearance and its dictionary).
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Rags.Theming.Xamarin
{
    public abstract class Theme : ResourceDictionary
    {
        public abstract string Name { get; }

        public abstract OSAppTheme AppTheme { get; }
    }

    public class LightTheme : Theme
    {
        public override string Name => "Light";

        public override OSAppTheme AppTheme => OSAppTheme.Light;
    }

    public class DarkTheme : Theme
    {
        public override string Name => "Dark";

        public override OSAppTheme AppTheme => OSAppTheme.Dark;
    }

    public interface IApplicationTheming
    {
        Theme CurrentTheme { get; }

        void SetTheme(string name);
    }

    public class ApplicationTheming : IApplicationTheming
    {
        private readonly IList<ResourceDictionary> _dictionaries;
        private readonly List<Theme> _themes = new List<Theme>();
        private string _initialTheme;

        private ApplicationTheming(IList<ResourceDictionary> dictionaries)
        {
            _dictionaries = dictionaries;
        }

        public Theme CurrentTheme { get; private set; }

        public string ThemeResourceFileName { get; private set; }

        public static ApplicationTheming BuildSetup(ICollection<ResourceDictionary> mergedDictionaries)
        {
            return new ApplicationTheming(mergedDictionaries as IList<ResourceDictionary> ?? mergedDictionaries.ToList());
        }

        public ApplicationTheming WithTheme(Theme theme)
        {
            _themes.Add(theme);
            return this;
        }

        public ApplicationTheming WithThemeResourceFileName(string fileName)
        {
            ThemeResourceFileName = fileName;
            return this;
        }

        public ApplicationTheming WithInitialTheme(string name)
        {
            _initialTheme = name;
            return this;
        }

        public IApplicationTheming Build()
        {
            SetTheme(_initialTheme);
            return this;
        }

        /// <summary>
        /// An unknown name leaves the device's appearance in place.
        /// </summary>
        public void SetTheme(string name)
        {
            var theme = _themes.FirstOrDefault(t => t.Name == name);
            if (theme == null)
            {
                return;
            }

            if (CurrentTheme != null)
            {
                _dictionaries.Remove(CurrentTheme);
            }

            _dictionaries.Add(theme);
            CurrentTheme = theme;
            Application.Current.UserAppTheme = theme.AppTheme;
        }
    }
}
