using System;
using System.Collections.Generic;
using TubeMarking.Models;
using System.Windows;

namespace Print
{
    public partial interface IPrinter
    {
        /// <summary>
        /// Printer sets this to 203 before device-specific defaults are applied.
        /// </summary>
        double DPI { get; set; }
        /// <summary>
        /// 默认的打印机名称（包括型号）
        /// </summary>
        string DefaultName { get; }
        /// <summary>
        /// 最大打印高度
        /// </summary>
        double MaxPrintHeight { get; set; }

        int TotalPageCount { get; }
        /// <summary>
        /// 当前打印到第几页
        /// </summary>
        int CurrentPageIndex { get; }

        /// <summary>
        /// 设置走纸传感器类型 
        /// </summary>
        void SetPaperType(PaperGapType paperType);
        void SetPrintSpeed(int speed);
        void SetPrintDensity(int density);
        /// <summary>
        /// 根据PrintItem得到打印机能够处理的1份数据
        /// </summary>
        /// <param name="printItem"></param>
        /// <returns></returns>
        byte[] GetPrintData(PrintItem printItem);
        /// <summary>
        /// 根据PrintItem得到打印机能够处理的多份数据
        /// </summary>
        /// <param name="printItem"></param>
        /// <returns></returns>
        List<byte[]> GetPrintDataList(PrintItem printItem);
        /// <summary>
        /// 等待打印机就绪
        /// </summary>
        /// <param name="timeOut">超时</param>
        /// <returns></returns>
        bool WaitForPrinterReady(int timeOut = 60000);
    }
}
