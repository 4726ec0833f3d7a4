/*
 * Code-behind page whose only work is loading its XAML-defined layout on construction.
 */
using Obleza.Helpers;

namespace Obleza.Views.Tools {

    public partial class SettingsPage : InitializableContentPage {

        public SettingsPage() {
            InitializeComponent();
        }

    }
}
