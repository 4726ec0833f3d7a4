// Stand-in for Syncfusion SfProgressBar: the circular progress bar.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public class SfCircularProgressBar : ProgressBarBase
    {
        public static readonly BindableProperty ShowProgressValueProperty =
            BindableProperty.Create(nameof(ShowProgressValue), typeof(bool), typeof(SfCircularProgressBar), true);

        public static readonly BindableProperty StartAngleProperty =
            BindableProperty.Create(nameof(StartAngle), typeof(double), typeof(SfCircularProgressBar), 0d);

        public static readonly BindableProperty EndAngleProperty =
            BindableProperty.Create(nameof(EndAngle), typeof(double), typeof(SfCircularProgressBar), 360d);

        public bool ShowProgressValue
        {
            get => (bool)GetValue(ShowProgressValueProperty);
            set => SetValue(ShowProgressValueProperty, value);
        }

        public double StartAngle
        {
            get => (double)GetValue(StartAngleProperty);
            set => SetValue(StartAngleProperty, value);
        }

        public double EndAngle
        {
            get => (double)GetValue(EndAngleProperty);
            set => SetValue(EndAngleProperty, value);
        }
    }
}
