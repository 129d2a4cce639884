namespace Print.Series
{
    /// <summary>
    /// Unknow = -1 is the fallback, and the named series start at 1. default(PrinterSeriesType),
    /// which is 0, is therefore not a member. The numbers must stay as assigned.
    /// </summary>
    public enum PrinterSeriesType
    {
        Unknow = -1,
        /// <summary>
        /// PT50系列
        /// </summary>
        PT50Series = 1,
        /// <summary>
        /// PT66系列
        /// </summary>
        PT66Series = 2,
        /// <summary>
        /// PT80系列
        /// </summary>
        PT80Series = 3,
        /// <summary>
        /// PT68系列
        /// </summary>
        PT68Series = 4,
        /// <summary>
        /// 宽幅打印机
        /// </summary>
        WidePrinterSeries = 5,
        /// <summary>
        /// PT801系列
        /// </summary>
        PT801Series = 6,
        /// <summary>
        /// PT210系列
        /// </summary>
        PT210Series = 7,
        /// <summary>
        /// Q1_603系列
        /// </summary>
        Q1Series = 8,
        /// <summary>
        /// 雕刻系列
        /// </summary>
        CarvingSeries = 9,
        /// <summary>
        /// P800系列
        /// </summary>
        P800Series = 10
    }
}
