using System.Collections.Generic;
using Print;

namespace Print.Series
{
    /// <summary>
    /// Describes the PT-68 series: zero default margins, a 50 × 30 default label and ID "4". It is
    /// the only series shown here that turns on IsRFIDEnabled.
    /// </summary>
    public class PT68Series : PrinterSeries
    {
      
        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            Name = "PT-68*";
            DefaultMarginLeft = 0;
            DefaultMarginTop = 0;
            this.IconPath = @"pack://application:,,,/Print;component/Images/66.png";
            this.DefaultWidth = 50;
            this.DefaultHeight = 30;
            this.IsRFIDEnabled = true;
            this.PrinterSeriesType = Print.Series.PrinterSeriesType.PT68Series;
            this.ID = "4";
        }

        /// <summary>
        /// 获得所有此系列的机型型号
        /// </summary>
        /// <returns></returns>
        public override List<string> GetPrinters()
        {
            return new List<string>() { "68DC", "60DC" };
        }
    }
}
