using System;
using System.Collections.Generic;
using TubeMarking.Models;
using System.Windows;

namespace Print
{
    public interface IPrinter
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
        /// 仅用于数据库里面（区分同一型号的不同打印机）
        /// </summary>
        string Name { get; }
        /// <summary>
        /// 可支持的走纸传感器类型
        /// </summary>
        List<PaperGapType> PaperTypes { get; }
        /// <summary>
        /// 默认的标签宽度
        /// </summary>
        double DefaultLabelWidth { get; set; }
        /// <summary>
        /// 默认的标签高度
        /// </summary>
        double DefaultLabelHeight { get; set; }
        /// <summary>
        /// 可做为打印边距的默认值
        /// </summary>
        double DefaultMargin { get; }
        /// <summary>
        /// 最大的打印标签宽度(打印机理论上的实际宽度)
        /// </summary>
        double MaxPrintWidth { get; set; }
        /// <summary>
        /// 打印机状态
        /// </summary>
        PrinterState State { get; set; }
        /// <summary>
        /// 最小标签宽度
        /// </summary>
        int MinLabelWidth { get; }
        /// <summary>
        /// 最大标签宽度
        /// </summary>
        int MaxLabelWidth { get; }
        /// <summary>
        /// 最小标签高度
        /// </summary>
        int MinLabelHeight { get; }
        /// <summary>
        /// 最大标签高度
        /// </summary>
        int MaxLabelHeight { get; }
        /// <summary>
        /// 当标签宽度等于MaxPrintWidth的时强制打印
        /// </summary>
        bool IsForcePrintWidth { get; }
        /// <summary>
        /// 打印机(内)默认速度
        /// </summary>
        int DefaultSpeed { get; }
        /// <summary>
        /// Inclusive bounds. Printer.GetSelectableSpeeds lists every integer between them, for
        /// example 1..5 gives five values.
        /// </summary>
        int MinSpeed { get; }
        int MaxSpeed { get; }
        /// <summary>
        /// 打印机(内)默认密度
        /// </summary>
        int DefaultDensity { get; }
        /// <summary>
        /// Inclusive bounds, listed the same way by GetSelectableDensity.
        /// </summary>
        int MinDensity { get; }
        int MaxDensity { get; }
        /// <summary>
        /// 默认打印边距左边
        /// </summary>
        double DefaultMarginLeft { get; }
        /// <summary>
        /// 默认打印边距上边
        /// </summary>
        double DefaultMarginTop { get; }
        /// <summary>
        /// 默认打印边距右边
        /// </summary>
        double DefaultMarginRight { get; }
        /// <summary>
        /// 是否具备RFID
        /// </summary>
        bool IsRFIDEnabled { get; }
        /// <summary>
        /// 是否具备打印多色碳带
        /// </summary>
        bool IsMutilColrEnabled { get; }
        /// <summary>
        /// 是否具备雕刻刀
        /// </summary>
        bool IsCarvingEnabled { get; }
        /// <summary>
        /// 最大打印高度
        /// </summary>
        double MaxPrintHeight { get; set; }

        /// <summary>
        /// Null when nothing is running. It is also cleared when the running task completes,
        /// faults, cancels or pauses.
        /// </summary>
        PrintTask CurrentPrintTask { get; }
        int TotalPageCount { get; }
        /// <summary>
        /// 当前打印到第几页
        /// </summary>
        int CurrentPageIndex { get; }
        /// <summary>
        /// 获得执行器此刻系统发送过来的错误代码
        /// </summary>
        /// <returns></returns>
        PrinterError? GetLastError();

        /// <summary>
        /// 设置走纸传感器类型 
        /// </summary>
        void SetPaperType(PaperGapType paperType);
        void SetPrintSpeed(int speed);
        void SetPrintDensity(int density);
        /// <summary>
        /// 追加一个打印任务(始终会打印)
        /// </summary>
        void Do(PrintTask printTask);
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

        string Version { get; set;}
        string SerialNumber { get;set;}

        string ActualName { get; set; }

        bool IsOnline { get;set;}

        string CurrentNameID { set;get;}

        /// <summary>
        /// 当打印机状态改变时
        /// </summary>
        event PrinterStateChangedEventHandler StateChanged;
    }
}
