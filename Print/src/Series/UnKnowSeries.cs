using Print;

namespace Print.Series
{
    /// <summary>
    /// Fallback profile for an unrecognised device: empty name, ID "-1", zero margins, a print
    /// width of 50, left paper and a 50 × 30 default label. It adds no model names.
    /// </summary>
    public class UnKnowSeries : PrinterSeries 
    {

        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            Name = "";
            DefaultMarginLeft = 0;
            DefaultMarginTop = 0;
            this.MaxPrintWidth = 50;
            IconPath = @"pack://application:,,,/Print;component/Images/PT50.png";
            this.PaperPosition = PrintPosition.Left;
            this.DefaultWidth = 50;
            this.DefaultHeight = 30;
            this.PrinterSeriesType = PrinterSeriesType.Unknow;
            this.ID = "-1";

        }
    }
}
