using System.Collections.Generic;

namespace Print.Series
{
    /// <summary>
    /// Describes the wide-format series. Print width is raised to 320, labels range from 60 to
    /// 2000, and the default label is 100 × 60. Density runs from 0 to 18 with default 5, and Gap
    /// is left out of the paper types.
    /// </summary>
    public class WidePrinterSeries : PrinterSeries
    {
        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.Name = "宽幅机系列";
             
            this.DefaultDensity = 5;
            // With a minimum of 0, GetSelectableDensity returns 19 values, from 0 to 18.
            this.MinDensity = 0;
            this.MaxDensity = 18;
            
            this.MaxPrintWidth = 320;
            this.MinLabelHeight = 60;
            this.MinLabelWidth = 60;
            this.MaxLabelHeight = 2000;
            this.MaxLabelWidth = 2000;
            this.DefaultWidth = 100;
            this.DefaultHeight = 60;
            this.IconPath = @"pack://application:,,,/Print;component/Images/T3200.png";
            // Only None, Black and Hole can be chosen; Gap is not offered.
            PaperTypes = new List<PaperGapType>();
            PaperTypes.Add(PaperGapType.None);
            PaperTypes.Add(PaperGapType.Black);
            PaperTypes.Add(PaperGapType.Hole);
            this.PrinterSeriesType = Print.Series.PrinterSeriesType.WidePrinterSeries;
            this.ID = "5";
        }

        /// <summary>
        /// 获得所有此系列的机型型号
        /// </summary>
        /// <returns></returns>
        public override List<string> GetPrinters()
        {
            return new List<string>() { "T3280", "T6000AC" };
        }
    }
}
