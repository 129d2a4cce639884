/*
 * Static capability profiles for printer families, separate from the Printer driver hierarchy. The
 * base constructor calls the virtual InitializeDefaultProperty, so each subclass override runs
 * first base defaults and then its own values while the object is still being constructed. Callers
 * read the limits, the flags and the selectable speed, density and paper lists, and GetPrinters
 * for the model names in the family.
 */
using System.Collections.Generic;
using Print;

namespace Print.Series
{
    public abstract class PrinterSeries
    {
        public PrinterSeries()
        {
            // A virtual call from the constructor: a subclass override runs before that subclass's
            // constructor body.
            InitializeDefaultProperty();
        }
        public PrinterSeriesType PrinterSeriesType { get; protected set; }
        /// <summary>
        /// Unlike the other capability flags, this one has a public setter, so callers may change
        /// it after construction.
        /// </summary>
        public bool IsRFIDEnabled { get; set; }
        public bool IsMutilColrEnabled { get; protected set; }
        /// <summary>
        /// Never set in this base or in any series shown, so it stays false, as do the other flags
        /// apart from IsCableLabelEnabled and IsRFIDEnabled.
        /// </summary>
        public bool IsAutoWidthEnabled { get; protected set; }
        public bool IsCarvingEnabled { get; protected set; }
        public bool IsAnyAngleRotateEnabled { get; protected set; }
        public bool IsDocumentDirectionEnabled { get; protected set; }
        public bool IsAutoCutEnabled { get; protected set; }
        public bool IsPageMarginEnabled { get; protected set; }
        public bool IsCableLabelEnabled { get; protected set; }


        /// <summary>
        /// Display name of the series; UnKnowSeries sets it to an empty string.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Series identifier held as a string; UnKnowSeries uses "-1".
        /// </summary>
        public string ID { get; protected set; }
        public string IconPath { get; set; }

        /// <summary>
        /// Left by default; several series switch it to Right.
        /// </summary>
        public PrintPosition PaperPosition { get; protected set; }
        public PrintCmdMode PrintCmdMode { get; protected set; }
        public double MaxPrintWidth { get; protected set; }
        public double MinPrintWidth { get; protected set; }
        public double MinPageMargin { get; protected set; }
        public double MaxPageMargin { get; protected set; }

        public double DefaultAutoWidth { get; protected set; }

        /// <summary>
        /// Default label size in the same units as the limits, e.g. 50 × 30 for most series and 100
        /// × 60 for WidePrinterSeries.
        /// </summary>
        public double DefaultWidth { get; protected set; }
        public double DefaultHeight { get; protected set; }


        /// <summary>
        /// 标签最大宽度
        /// </summary>
        public int MaxLabelWidth { get; protected set; }
        /// <summary>
        /// 标签最大高度
        /// </summary>
        public int MaxLabelHeight { get; protected set; }
        /// <summary>
        /// 标签最小宽度
        /// </summary>
        public int MinLabelWidth { get; protected set; }
        /// <summary>
        /// 标签最小高度
        /// </summary>
        public int MinLabelHeight { get; protected set; }
        /// <summary>
        /// 是否强制打印最大宽度
        /// </summary>
        public bool IsForcePrintWidth { get; protected set; }
        /// <summary>
        /// 默认速度
        /// </summary>
        public int DefaultSpeed { get; protected set; }
        /// <summary>
        /// 最小速度
        /// </summary>
        public int MinSpeed { get; protected set; }
        /// <summary>
        /// 最大速度
        /// </summary>
        public int MaxSpeed { get; protected set; }
        /// <summary>
        /// 默认密度
        /// </summary>
        public int DefaultDensity { get; protected set; }
        /// <summary>
        /// 最小密度
        /// </summary>
        public int MinDensity { get; protected set; }
        /// <summary>
        /// 最大密度
        /// </summary>
        public int MaxDensity { get; protected set; }

        /// <summary>
        /// 标签打印区域的左边距
        /// </summary>
        protected int DefaultMarginLeft { get; set; }
        /// <summary>
        /// 标签打印区域的上边距
        /// </summary>
        protected int DefaultMarginTop { get; set; }

        /// <summary>
        /// 获得所有此系列的机型型号
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetPrinters()
        {
            // Empty by default; UnKnowSeries keeps this empty list.
            return new List<string>();
        }
        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected virtual void InitializeDefaultProperty()
        {
            // These limits match Printer.InitializeDefaultProperty, so a series and a driver start
            // from the same defaults. Only IsCableLabelEnabled is switched on here.
            IsCableLabelEnabled = true;
            // Offers all four sensor types by default; PT801Series and WidePrinterSeries replace
            // the list.
            PaperTypes = new List<PaperGapType>();
            PaperTypes.Add(PaperGapType.None);
            PaperTypes.Add(PaperGapType.Gap);
            PaperTypes.Add(PaperGapType.Black);
            PaperTypes.Add(PaperGapType.Hole);
            this.PrintCmdMode = PrintCmdMode.ESC;
            this.PaperPosition = PrintPosition.Left;
            this.DefaultAutoWidth = 50.0;
            this.MaxPrintWidth = 52;
            this.MinPrintWidth = 5;
            this.MinLabelWidth = 10;
            this.MinLabelHeight = 10;
            this.MaxLabelHeight = 999;
            this.MaxLabelWidth = 999;
            this.MinSpeed = 1;
            this.MaxSpeed = 5;
            this.DefaultSpeed = 3;
            this.MinDensity = 1;
            this.MaxDensity = 15;
            this.DefaultDensity = 6;
            IconPath = @"pack://application:,,,/Print;component/Images/T3200.png";
            IsRFIDEnabled = false;
        }
        /// <summary>
        /// 走纸传感器类型
        /// </summary>
        public List<PaperGapType> PaperTypes { get; protected set; }
        /// <summary>
        /// 返回当前打印机可选的速度值集合
        /// </summary>
        /// <returns></returns>
        public virtual List<int> GetSelectableSpeeds()
        {
            List<int> result = new List<int>();
            // Inclusive range: the defaults 1..5 give five speeds.
            for (int i = MinSpeed; i <= MaxSpeed; i++)
            {
                result.Add(i);
            }
            return result;
        }
        /// <summary>
        /// 返回当前打印机可选的密度值集合
        /// </summary>
        /// <returns></returns>
        public virtual List<int> GetSelectableDensity()
        {
            List<int> result = new List<int>();
            // Inclusive range: the defaults 1..15 give 15 values, and WidePrinterSeries' 0..18
            // gives 19.
            for (int i = MinDensity; i <= MaxDensity; i++)
            {
                result.Add(i);
            }
            return result;
        }
    }
}
