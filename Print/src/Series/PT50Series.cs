using System.Collections.Generic;
using Print;

namespace Print.Series
{
    /// <summary>
    /// Describes the PT-50 series: default margins of 10, a maximum print width of 50.0, paper on
    /// the right, a 50 × 30 default label, ID "1" and the models 50DC and 55C.
    /// </summary>
    public class PT50Series : PrinterSeries
    {
      
        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            Name = "PT-50*";
            DefaultMarginLeft = 10;
            DefaultMarginTop =10;
            this.MaxPrintWidth = 50.0;
            IconPath = @"pack://application:,,,/Print;component/Images/PT50.png";
            this.PaperPosition = PrintPosition.Right;
            this.DefaultWidth = 50;
            this.DefaultHeight = 30;
            this.PrinterSeriesType = Print.Series.PrinterSeriesType.PT50Series;
            this.ID = "1";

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
