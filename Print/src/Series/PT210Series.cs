using System.Collections.Generic;

namespace Print.Series
{
    /// <summary>
    /// Describes the PT-210 series, a narrow format with a maximum print width of 9 and paper on
    /// the right. Labels may be 5 to 99 wide and 5 to 9 high, with an 18 × 9 default. It lists the
    /// same models as PT50Series.
    /// </summary>
    public class PT210Series : PrinterSeries
    {
        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            Name = "PT-210*";
            DefaultMarginLeft = 10;
            DefaultMarginTop = 10;
            this.MaxPrintWidth = 9;
            IconPath = @"pack://application:,,,/Print;component/Images/PT50.png";
            this.PaperPosition = PrintPosition.Right;
            this.DefaultWidth = 18;
            this.DefaultHeight = 9;
            this.MaxLabelWidth = 99;
            this.MaxLabelHeight = 9;
            this.MinLabelWidth = 5;
            this.MinLabelHeight = 5;
            this.PrinterSeriesType = PrinterSeriesType.PT210Series;
            this.ID = "6";

        }
        /// <summary>
        /// 获得所有此系列的机型型号
        /// </summary>
        /// <returns></returns>
        public override List<string> GetPrinters()
        {
            return new List<string>() { "50DC", "55C" };
        }
    }
}
