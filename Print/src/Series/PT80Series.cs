using System.Collections.Generic;

namespace Print.Series
{
    /// <summary>
    /// Describes the PT-80 series: default margins of 10, a maximum print width of 72.0, paper on
    /// the right, a 50 × 30 default label, ID "3" and the models 80DC, 82DC and 112DC.
    /// </summary>
    public class PT80Series : PrinterSeries
    {
       
        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            Name = "PT-80*";
            DefaultMarginLeft = 10;
            DefaultMarginTop =10;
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
            return new List<string>() { "80DC", "82DC" ,"112DC"};
        }
    }
}
