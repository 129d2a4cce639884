using System.Collections.Generic;
using Print;

namespace Print.Series
{
    /// <summary>
    /// Describes the PT801 series, with its own icon, a 50 × 30 default label and ID "8". It
    /// replaces the base paper-type list with Gap alone, so only that sensor type can be chosen.
    /// </summary>
    public class PT801Series : PrinterSeries
    {
 
        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            Name = "PT801*";
            IconPath = @"pack://application:,,,/Print;component/Images/PT801.png";
            this.DefaultWidth = 50;
            this.DefaultHeight = 30;
            PaperTypes = new List<PaperGapType>();
            PaperTypes.Add(PaperGapType.Gap); 

            this.PrinterSeriesType = Print.Series.PrinterSeriesType.PT801Series;
            this.ID = "8";
        }
        /// <summary>
        /// 获得所有此系列的机型型号
        /// </summary>
        /// <returns></returns>
        public override List<string> GetPrinters()
        {
            return new List<string>() { "PT801" };
        }
    }
}
