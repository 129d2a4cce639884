using System.Collections.Generic;
using Print;
using Utils;

namespace Print.Series
{
    /// <summary>
    /// Describes the PT-66 series: zero default margins, a 50 × 30 default label, ID "2" and three
    /// models. The maximum print width of 52 and left paper position come from the base.
    /// </summary>
    public class PT66Series : PrinterSeries
    {
        
        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty(); 
            DefaultMarginLeft = 0;
            DefaultMarginTop = 0;
            this.IconPath = @"pack://application:,,,/Print;component/Images/66.png";
            this.Name = "PT-66*";
            this.DefaultWidth = 50;
            this.DefaultHeight = 30;
            this.PrinterSeriesType = Print.Series.PrinterSeriesType.PT66Series;
            this.ID = "2";
        }
        /// <summary>
        /// 获得所有此系列的机型型号
        /// </summary>
        /// <returns></returns>
        public override List<string> GetPrinters()
        {
            return new List<string>() { "66DC", "67DC", "69DC" };
        }
    }
}
