using System.Collections.Generic;
using Print;

namespace Print.Series
{
    /// <summary>
    /// Describes the P800 series: name "P800*", default margins of 10, a maximum print width of
    /// 72.0, paper on the right and a 50 × 30 default label. It uses the PT80Series type and ID
    /// "3", and its model list matches PT80Series.
    /// </summary>
    public class P800Series : PrinterSeries
    {

        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            Name = "P800*";
            DefaultMarginLeft = 10;
            DefaultMarginTop = 10;
            this.MaxPrintWidth = 72.0;
            this.PaperPosition = PrintPosition.Right; ;
            IconPath = @"pack://application:,,,/Print;component/Images/80.png";
            this.DefaultWidth = 50;
            this.DefaultHeight = 30;
            this.PrinterSeriesType = PrinterSeriesType.PT80Series;
            this.ID = "3";

        }

        /// <summary>
        /// 获得所有此系列的机型型号
        /// </summary>
        /// <returns></returns>
        public override List<string> GetPrinters()
        {
            return new List<string>() { "80DC", "82DC", "112DC" };
        }
    }
}
