namespace Print
{
    using Print.Printers;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Utils;
    using TubeMarking.Models;

    /// <summary>
    /// 打印指令模式
    /// </summary>
    public enum PrintCmdMode
    {
        ESC = 0,
        CPCL = 1,
        TSPL = 2,
        /// <summary>
        /// PTCustomPrinter and its subclasses set this mode.
        /// </summary>
        Custom = 3,
    }

    /// <summary>
    /// 打印模式
    /// </summary>
    public enum PrintDirection
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 旋转90
        /// </summary>
        Rotate90 = 1,
        /// <summary>
        /// 旋转180
        /// </summary>
        Rotate180 = 2,
        /// <summary>
        /// 旋转270
        /// </summary>
        Rotate270 = 3
    }

    /// <summary>
    /// 打印位置
    /// </summary>
    public enum PrintPosition
    {
        Left = 0,
        Right = 1,
        Center = 2
    }

    /// <summary>
    /// 打印头异常
    /// </summary>
    public enum PrinterError
    {
        /// <summary>
        /// Numbers carry meaning by range. 2 to 7 equal the status bit indexes in OnError, and 2000
        /// plus n is the extended error code n. Renumbering breaks these mappings.
        /// </summary>
        UnknowError = -1,
        NoError = 0,
        Offlined = 1,
        /// <summary>
        /// PTCustomPrinter.OnError produces 2 to 7 by casting a status bit index, so these members
        /// must stay equal to those bit positions.
        /// </summary>
        OutOfPaper = 2,
        LidOpened = 3,//上盖被打开
        CutterException = 4,//切纸异常
        Overheated = 5,//打印头过热
        UnidentifiedCarbonRibbon = 6,//碳带无法被识别，请确认碳带信息是否正确
        OutOfCarbonRibbon = 7,//碳带用尽，请检查碳带是否用尽
        WriteRFIDFailed = 8,//RFID写入失败
        CutFailed = 9,//切纸失败
        LockedRotor = 10,//电机锁住
        PowerIsTooLow = 11,//电源问题
        PrinterHeaderUnLocked = 1000,//当前打印机头未锁定
        RFIDInvalidParameters = 1001,//非法参数
        RFIDTimeOut = 1002,//超时
        RFIDNoSupport = 1003,//不支持RFID
        RFIDNoTag = 1017,//未发现RFID标签
        RFIDWrongPassword = 1018,//RFID密码错误或身份验证错误
        RFIDReadFailed = 1019,//RFID读取失败
        RFIDWriteFailed = 1020,//RFID写入失败
        RFIDLockFailed = 1021,//RFID锁定失败
        RFIDDestoryFailed = 1022,//RFID销毁失败
        /// <summary>
        /// OnError builds these as 2000 plus the device code. Codes above 7 survive only as
        /// multiples of 8, which explains 2008, 2016, 2024 and 2032.
        /// </summary>
        MaterialError = 2001,//材料错误
        StickerNotFound = 2002,//已经是空标，卡纸，传感器问题，可重打
        MaterialNotFound = 2003,//缺纸
        PaperUnidentified = 2004,//标签纸无法识别
        OutOfMaterial = 2005,//介质用尽，请更换材料
        OutOfSticker = 2006,
        StickerError = 2007,
        RibbonNotFound = 2008,//未找到碳带
        RibbonUnidentified = 2016,//碳带无法识别，请确认物料信息是否正确
        OutOfRibbonOrMaterialError = 2024,//碳带或材料用尽
        RibbonException = 2032,//碳带检测异常
        PrintCanceled = 10000//打印被取消
    }

    /// <summary>
    /// 打印状态
    /// </summary>
    public enum PrinterState
    {
        /// <summary>
        /// 空闲
        /// </summary>
        Idle = 0,
        /// <summary>
        /// 打印中
        /// </summary>
        Printing = 1,
        /// <summary>
        /// 离线
        /// </summary>
        Offline = 2
    }

    /// <summary>
    /// 打印任务状态
    /// </summary>
    public enum PrintTaskState
    {
        Waiting = 0,
        Printing = 1,
        Completed = 2,
        Fault = 3,
        Canceled = 4,
        Paused = 5,
        LidNotClosedAfterChangedRibbon = 6,
        NeedChangeRibbon = 7,
        WrongColorRibbon = 8
    }

    /// <summary>
    /// Members are bit flags, and combined members equal the OR of the simple ones. Example: 0x0D =
    /// 0x01 | 0x04 | 0x08.
    /// </summary>
    public enum TSPLPrinterState
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0X00,

        /// <summary>
        /// 头盖打开
        /// </summary>
        HeadOpened = 0X01,

        /// <summary>
        /// 卡纸
        /// </summary>
        PaperJam = 0X02,

        /// <summary>
        /// 卡纸且头盖打开
        /// </summary>
        PaperJamAndHeadOpened = 0X03,

        /// <summary>
        /// 缺纸
        /// </summary>
        OutOfPaper = 0X04,

        /// <summary>
        /// 缺纸且头盖打开
        /// </summary>
        OutOfPaperAndHeadOpened = 0X05,

        /// <summary>
        /// 缺碳带
        /// </summary>
        OutOfRibbon = 0X08,

        /// <summary>
        /// 缺碳带且头盖打开
        /// </summary>
        OutOfRibbonAndHeadOpened = 0X09,

        /// <summary>
        /// 缺碳带且卡纸
        /// </summary>
        OutOfRibbonAndPaperJam = 0X0A,
        /// <summary>
        /// 缺碳带且卡纸且头盖打开
        /// </summary>
        OutOfRibbonAndPaperJamAndHeadOpened = 0X0B,

        /// <summary>
        /// 缺纸且缺碳带
        /// </summary>
        OutOfRibbonAndOutOfPaper = 0X0C,

        /// <summary>
        /// 缺纸且缺碳带且头盖打开
        /// </summary>
        OutOfRibbonAndOutOfPaperAndHeadOpened = 0X0D,

        /// <summary>
        /// 暂停
        /// </summary>
        Pause = 0X10,

        /// <summary>
        /// 打印中
        /// </summary>
        Printing = 0X20,

        /// <summary>
        /// 其他错误
        /// </summary>
        OtherError = 0X80     
    }

    /// <summary>
    /// Contract shared by all printer models. Density and speed are 1-based, and PTCustomPrinter
    /// sends each value minus 1.
    /// </summary>
    public partial interface IPrinter
    {
        /// <summary>
        /// 当前Printer的识别码：同一品牌 + 同一系列打印机为一个识别码；CurrentNameID
        /// </summary>
        string CurrentNameID { get; set; }

        /// <summary>
        /// PTCustomPrinter sends density minus 1, so the device receives values one below this
        /// range.
        /// </summary>
        int MaxDensity { get; }

        int MinDensity { get; }

        int DefaultDensity { get; }

        /// <summary>
        /// 最低打印速度
        /// </summary>
        int MinSpeed { get; }
        /// <summary>
        /// 最高打印速度
        /// </summary>
        int MaxSpeed { get; }

        /// <summary>
        /// 默认打印速度
        /// </summary>
        int DefaultSpeed { get; }

        /// <summary>
        /// 是否在线
        /// </summary>
        bool IsOnline { get; set; }

        /// <summary>
        /// 实际名称
        /// </summary>
        string ActualName { get; set; }

        /// <summary>
        /// 是否支持RFID
        /// </summary>
        bool IsRFIDEnabled { get; }
        /// <summary>
        /// 是否支持多色打印
        /// </summary>
        bool IsMutilColrEnabled { get; }
        /// <summary>
        /// 是否支持雕刻
        /// </summary>
        bool IsCarvingEnabled { get; }

        /// <summary>
        /// 获取上一次发生的错误
        /// </summary>
        /// <returns></returns>
        PrinterError? GetLastError();

        /// <summary>
        /// 打印机状态
        /// </summary>
        PrinterState State { get; set; }

        /// <summary>
        /// 状态改变事件
        /// </summary>
        event PrinterStateChangedEventHandler StateChanged;

        /// <summary>
        /// 打印机图标
        /// </summary>
        string IconPath { get; set; }

        /// <summary>
        /// 打印纸张的类型
        /// </summary>
        List<PaperGapType> PaperTypes { get; }

        /// <summary>
        /// 强制打印宽度
        /// </summary>
        bool IsForcePrintWidth { get; }

        /// <summary>
        /// 打印最大宽度
        /// </summary>
        double MaxPrintWidth { get; set; }

        /// <summary>
        /// 打印最小宽度
        /// </summary>
        double MinPrintWidth { get; set; }

        /// <summary>
        /// 允许打印的标签最大宽度
        /// </summary>
        int MaxLabelWidth { get; }

        /// <summary>
        /// 允许打印的标签最大高度
        /// </summary>
        int MaxLabelHeight { get; }

        /// <summary>
        /// 允许打印的标签最小宽度
        /// </summary>
        int MinLabelWidth { get; }

        /// <summary>
        /// 允许打印的标签最小高度
        /// </summary>
        int MinLabelHeight { get; }

        double DefaultLabelWidth { get; set; }

        double DefaultLabelHeight { get; set; }

        /// <summary>
        /// 左边距
        /// </summary>
        double DefaultMarginLeft { get; }
        /// <summary>
        /// 上边距
        /// </summary>
        double DefaultMarginTop { get; }
        /// <summary>
        /// 右边距
        /// </summary>
        double DefaultMarginRight { get; }
        /// <summary>
        /// 默认边距
        /// </summary>
        double DefaultMargin { get; }

        /// <summary>
        /// 打印位置
        /// </summary>
        PrintPosition PrintPosition { get; }

        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// 使用的端口
        /// </summary>
        string VPath { get; }

        /// <summary>
        /// 打印任务列表
        /// </summary>
        List<PrintTask> PrintTaskList { get; }

        /// <summary>
        /// 当前任务
        /// </summary>
        PrintTask CurrentPrintTask { get; }

        /// <summary>
        /// 打印位图
        /// </summary>
        /// <param name="imagePath"></param>
        /// <param name="density"></param>
        /// <param name="speed"></param>
        /// <param name="paperGapType"></param>
        PrintTask Print(string imagePath, int density, int speed,
            PaperGapType paperGapType);

        /// <summary>
        /// 打印位图
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="density"></param>
        /// <param name="speed"></param>
        /// <param name="paperGapType"></param>
        PrintTask Print(Bitmap bitmap, int density, int speed,
            PaperGapType paperGapType);

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="printItem"></param>
        PrintTask Print(PrintItem printItem);

        /// <summary>
        /// 创建打印项
        /// </summary>
        /// <param name="printItem"></param>
        PrintTask CreatePrintTask(PrintItem printItem);

        /// <summary>
        /// 执行打印
        /// </summary>
        /// <param name="printTask"></param>
        void Do(PrintTask printTask);
        /// <summary>
        /// 连续打印
        /// </summary>
        /// <param name="printTask"></param>
        void ContinueTask(PrintTask printTask);

        /// <summary>
        /// 获取实际的打印项
        /// </summary>
        /// <param name="printItem"></param>
        /// <returns></returns>
        PrintItem GetActualPrintItem(PrintItem printItem);

        /// <summary>
        /// 获取可选的打印密度
        /// </summary>
        List<int> GetSelectableDensity();

        /// <summary>
        ///获取可选的打印速度
        /// </summary>
        List<int> GetSelectableSpeeds();
    }

    /// <summary>
    /// 打印机管理接口
    /// </summary>
    public interface IPrinterManager
    {
        /// <summary>
        /// 获取打印机
        /// </summary>
        /// <returns></returns>
        List<IPrinter> GetPrinters();

        /// <summary>
        /// 打印机插入事件
        /// </summary>
        event PrinterInsertedEventHandler PrinterInserted;

        /// <summary>
        /// 打印机拿掉事件
        /// </summary>
        event PrinterRemovedEventHandler PrinterRemoved;
    }

    /// <summary>
    /// 打印头改变事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="printer"></param>
    public delegate void PrinterInsertedEventHandler(object sender, IPrinter printer);

    /// <summary>
    /// 打印头移出事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="printer"></param>
    public delegate void PrinterRemovedEventHandler(object sender, IPrinter printer);

    /// <summary>
    /// 打印机状态改变事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="newState"></param>
    public delegate void PrinterStateChangedEventHandler(IPrinter sender, PrinterState newState);

    /// <summary>
    /// 打印任务状态改变事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="newState"></param>
    public delegate void PrintTaskStateChangedEventHandler(PrintTask sender, PrintTaskState newState);

    /// <summary>
    /// 打印进度改变事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="printedPageCount"></param>
    public delegate void PrintProgressChangedEventHandler(PrintTask sender, int printedPageCount);

    /// <summary>
    /// 0 is not a member, so default(PaperGapType) has no name. PTCustomPrinter sends a command
    /// only for Gap, None (continuous) and Black.
    /// </summary>
    public enum PaperGapType
    {
        Gap = 1,
        None = 2,
        Hole = 3,
        Black = 4,
        Unset = 255
    }

    public delegate Bitmap GetPrintImageHandler(ParagraphIndexInfo paragraphIndexInfo);
}
