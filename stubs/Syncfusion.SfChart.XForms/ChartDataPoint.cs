// Stand-in for Syncfusion SfChart: ChartDataPoint, one x/y point of a series.
namespace Syncfusion.SfChart.XForms
{
    public class ChartDataPoint
    {
        public ChartDataPoint(object xValue, double yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public object XValue { get; set; }

        public double YValue { get; set; }
    }
}
