/*
 * Queues PrintTasks for one device and runs them one at a time, each on its own background thread.
 * Print, Do and ContinueTask all go through AddPrintTask, which stores the task in PrintTaskList
 * and, if no task is active, starts it right away. ExecutePrintTask takes the task off the list
 * and walks its paragraphs. For each one it fetches the bitmap, calls DoPrint (GetPrintDataList,
 * then Send), updates progress and waits for the device to be ready. OnPrintTaskCompleted then
 * starts the first Waiting task left in the list from that same thread. Subclasses must implement
 * Send(byte[]) and override hooks such as GetPrintData, InitializeDefaultProperty, the Set*
 * methods and WaitForPrinterReady.
 */
using System.Collections.Generic;
using System.Drawing;
using System;
using TubeMarking.Models;
using System.Linq;
using System.Threading;
using System.Windows;
using Utils;

namespace Print
{
    public abstract class Printer : IPrinter
    {
        private string _name;
        private PrinterState _state;
        public event PrinterStateChangedEventHandler StateChanged;
        /// <summary>
        /// 线程中执行打印任务
        /// </summary>
        private Thread _printTaskThread;
        /// <summary>
        /// 用于锁定异步列表
        /// </summary>
        private object _objectForLockTaskList = new object();


        /// <summary>
        /// DPI is set before InitializeDefaultProperty, which a subclass may override to change it.
        /// That virtual call runs subclass overrides before the subclass constructor bodies have
        /// run.
        /// </summary>
        public Printer(string vPath)
        {
            VPath = vPath;
            PrintTaskList = new List<PrintTask>();
            DPI = 203;
            InitializeDefaultProperty();
        }

        public virtual double DPI { get; set; }

        /// <summary>
        /// 类型名（打印机的型号）
        /// </summary>
        public string DefaultName { get; set; }
        /// <summary>
        /// 实例名（唯一标识）
        /// </summary>
        public string Name {
            // Falls back to DefaultName while no instance name is set; assigning null or an empty
            // string brings the fallback back.
            get {
                if(string.IsNullOrEmpty(_name))
                    return DefaultName;
                else
                    return _name;
            }
            set {
                _name = value; 
            }
        }
        /// <summary>
        /// 获得设备实际执期望速度值
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        public virtual int GetActualSpeed(int speed) {
            // Identity by default; a subclass can map a requested speed to the value its device
            // really uses.
            return speed;
        }
        /// <summary>
        /// 获得设备实际执期望密度值
        /// </summary>
        /// <param name="density"></param>
        /// <returns></returns>
        public virtual int GetActualDensity(int density) {
            // Identity by default; GetActualPrintItem uses this mapping for the density on a
            // shifted item.
            return density;
        }
        public double DefaultLabelWidth { get; set; }
        public double DefaultLabelHeight { get; set; }
        public string ActualName { get; set; }
        public virtual bool IsOnline { get; set; }
        public string CurrentNameID { get; set; }
        public string Version { get; set; }

        public string SerialNumber { get; set; }
        /// <summary>
        /// 打印机VID+PID
        /// </summary>
        public string VPath { get; private set; }
        /// <summary>
        /// 打印机图标
        /// </summary>
        public string IconPath { get; set; }

        /// <summary>
        /// 是否具备RFID
        /// </summary>
        public bool IsRFIDEnabled { get; protected set; }
        /// <summary>
        /// 是否具备打印多色碳带
        /// </summary>
        public bool IsMutilColrEnabled { get; protected set; }
        /// <summary>
        /// 是否具备雕刻刀
        /// </summary>
        public bool IsCarvingEnabled { get; protected set; }

        public PrintPosition PrintPosition { get; protected set; }
        public PrinterState State
        {
            get { return _state; }
            set
            {
                // Fires StateChanged only on a real change; unlike PrintTask.State, no printer
                // state is terminal.
                if (value != _state)
                {
                    _state = value;
                    if (StateChanged != null)
                    {
                        StateChanged(this, value);
                    }
                }
            }
        }

        public PrintCmdMode PrintCmdMode { get; protected set; }
        /// <summary>
        /// 最大的打印宽度
        /// </summary>
        public double MaxPrintWidth { get; set; }
        /// <summary>
        /// 最大的打印高度
        /// </summary>
        public double MaxPrintHeight { get; set; }
        /// <summary>
        /// 最小的打印宽度
        /// </summary>
        public double MinPrintWidth { get; set; }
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
        public double DefaultMarginLeft { get; protected set; }
        /// <summary>
        /// 标签打印区域的上边距
        /// </summary>
        public double DefaultMarginTop { get; protected set; }
        /// <summary>
        /// 标签打印区域的右边距
        /// </summary>
        public double DefaultMarginRight { get; protected set; }
        /// <summary>
        /// 打印边距
        /// </summary>
        public double DefaultMargin { get; protected set; }

        /// <summary>
        /// Pixels per millimetre, used to turn margins into pixel offsets. The default 8 is about
        /// 203 dpi (203 / 25.4 ≈ 7.99).
        /// </summary>
        protected virtual double PixelCountPerMM { get; set; }

        /// <summary>
        /// 打印任务列表
        /// </summary>
        public List<PrintTask> PrintTaskList { get; protected set; }
        public PrintTask CurrentPrintTask { get; protected set; }
        /// <summary>
        /// 总打印页数
        /// </summary>
        public int TotalPageCount { get; protected set; }

        /// <summary>
        /// 当前打印的页数
        /// </summary>
        public int CurrentPageIndex { get; protected set; }

        /// <summary>
        /// 初始化设备属性
        /// </summary>
        protected virtual void InitializeDefaultProperty()
        {
            // Defaults for the base model; overriding subclasses call this first and then
            // overwrite what differs.
            this.PixelCountPerMM = 8;
            this.PrintCmdMode = PrintCmdMode.ESC;
            this.PrintPosition = PrintPosition.Left;
            this.MaxPrintHeight = double.MaxValue;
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
            this.DefaultMargin = 6;
            IconPath = @"pack://application:,,,/Print;component/Images/T3200.png";
            DefaultName = "PT-xxDC";
            // Lists all four sensor types; subclasses may replace the whole list.
            PaperTypes = new List<PaperGapType>();
            PaperTypes.Add(PaperGapType.None);
            PaperTypes.Add(PaperGapType.Gap);
            PaperTypes.Add(PaperGapType.Black);
            PaperTypes.Add(PaperGapType.Hole);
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
            // Inclusive range: the defaults 1..5 give [1, 2, 3, 4, 5]. If MinSpeed is greater than
            // MaxSpeed, the list is empty.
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
            // Inclusive range: the defaults 1..15 give 15 values.
            for (int i = MinDensity; i <= MaxDensity; i++)
            {
                result.Add(i);
            }
            return result;
        }

        private byte GetPaperType(PaperGapType paperGapType)
        {
            // Maps a sensor type to a one-byte code. Black is 0x01 and Gap is 0x02, and any value
            // not listed falls back to the Gap code.
            switch (paperGapType)
            {
                case PaperGapType.None:
                    return 0x00;
                case PaperGapType.Black:
                    return 0x01;
                case PaperGapType.Gap:
                    return 0x02;
                case PaperGapType.Hole:
                    return 0x03;
                default:
                    return 0x02;
            }
        }

        /// <summary>
        /// 当打印开始时，设置打印参数
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnPrintTaskBegin(PrintTask printTask)
        {
            // Sends the task's density at the start of each run. When an override returns false,
            // ExecutePrintTask faults the task with GetLastError().
            SetPrintDensity(printTask.PrintItem.Density);
            return true;
        }
        /// <summary>
        /// 当打印结束时
        /// </summary>
        /// <returns></returns>
        protected virtual void OnPrintTaskEnd(PrintTask printTask)
        {

        }
        /// <summary>
        /// 根据PrintItem得到打印机能够处理的一份数据
        /// </summary>
        /// <param name="printItem"></param>
        /// <returns></returns>
        public virtual byte[] GetPrintData(PrintItem printItem)
        {
            // The base builds no data, so unless a subclass overrides this or GetPrintDataList,
            // Send receives a list holding one null entry.
            return null;
        }
        /// <summary>
        /// 根据PrintItem得到所有的打印数据
        /// </summary>
        /// <param name="printItem"></param>
        /// <returns></returns>
        public virtual List<byte[]> GetPrintDataList(PrintItem printItem)
        {
            return new List<byte[]>() { GetPrintData(printItem) };
        }

        /// <summary>
        /// 发送到打印机
        /// </summary>
        /// <param name="packages">打印数据分段内存大小不可过大</param>
        protected virtual PrinterError Send(List<byte[]> packages)
        {
            // Sends packages in order and returns the first error, leaving later packages unsent;
            // an empty list yields NoError.
            foreach (var buffer in packages)
            {
                PrinterError error = Send(buffer);
                if (error != PrinterError.NoError)
                {
                    return error;
                }
            }
            return PrinterError.NoError;
        }
        /// <summary>
        /// 发送到打印机
        /// </summary>
        /// <param name="data"></param>
        protected abstract PrinterError Send(byte[] data);


        /// <summary>
        /// Wraps a single bitmap in a new PrintItem of one paragraph and queues it. Only density
        /// and the image are copied onto the item; speed and paper type are sent to the printer.
        /// </summary>
        public PrintTask Print(Bitmap bitmap, int density, int speed, PaperGapType paperGapType)
        {
            // Speed and paper type are applied at once on the calling thread, before queuing, not
            // when the task actually starts.
            PrintItem printItem = new PrintItem();
            printItem.Density = density;
            printItem.Image = bitmap;
            printItem.Paragraphs = new List<ParagraphIndexInfo> { new ParagraphIndexInfo() };
            PrintTask printTask = new PrintTask();
            printTask.SelectedPrinter = this;
            printTask.PrintItem = printItem;
            // The handler ignores its argument, so every paragraph gets the same bitmap; here
            // there is only one paragraph.
            printTask.GetPrintImageHandler = paragraph => bitmap;
            SetPrintSpeed(speed);
            SetPaperType(paperGapType);
            AddPrintTask(printTask);
            return printTask;
        }

        public virtual bool WaitForPrinterReady(int timeOut = 60000)
        {
            // Base behaviour: a fixed 300 ms pause, then ready. timeOut is not used.
            Thread.Sleep(300);
            return true;
        }

        public PrintTask Print(string imagePath, int density, int speed, PaperGapType paperGapType)
        {
            // Loads the file into a Bitmap and passes it on to the Bitmap overload.
            Bitmap bitmap = new Bitmap(imagePath);
            return Print(bitmap, density, speed, paperGapType);
        }
        public virtual void SetPaperType(PaperGapType paperType)
        {
        }
        public virtual void SetPrintSpeed(int speed)
        {
        }
        public virtual void SetPrintDensity(int density)
        {
        }
        /// <summary>
        /// 根据量具单位转换成打印机像素单位。
        /// </summary>
        public virtual PrintItem GetActualPrintItem(PrintItem printItem)
        {
            //如果边距为零，直接使用原图
            if (printItem.MarginLeft == 0 && printItem.MarginTop == 0)
                return printItem;
            // The copy carries over only paragraphs, image, density, half-cut settings and
            // material. Split-line values, RepeatMode, the start/end flags and UIElement keep
            // their defaults.
            PrintItem newPrintItem = new PrintItem();

            newPrintItem.Paragraphs = printItem.Paragraphs;
            // Clones the image so that translating and disposing below never touch the caller's
            // bitmap.
            newPrintItem.Image = new Bitmap(printItem.Image);
            newPrintItem.Density = printItem.Density;
            newPrintItem.HalfCutMode = printItem.HalfCutMode;
            newPrintItem.HalfCutDepth = printItem.HalfCutDepth;
            newPrintItem.Material = printItem.Material;
            newPrintItem.MarginLeft = 0;
            newPrintItem.MarginTop = 0;
            // Replaces the density copied above with the device-adjusted value.
            newPrintItem.Density = this.GetActualDensity(printItem.Density);
             
            int expandLeft = 0;
            // Example at 8 px/mm: MarginLeft 2 mm gives left = 16, while MarginTop 1.3 mm gives
            // 10.4, rounded up to top = 11. Left truncates, top rounds up.
            int left = (int)(expandLeft + printItem.MarginLeft * this.PixelCountPerMM);
            int top = (int)Math.Ceiling(printItem.MarginTop * this.PixelCountPerMM);

            // The clone is disposed once ImageUtil.Translate has produced the shifted image stored
            // on the new item.
            using (Bitmap copy = newPrintItem.Image)
            {
                newPrintItem.Image = ImageUtil.Translate(copy, left, top);
            }

            return newPrintItem;
        }
        /// <summary>
        /// 继续暂停的任务
        /// </summary>
        /// <param name="printTask"></param>
        public virtual void ContinueTask(PrintTask printTask)
        {
            // Only the current task has its IsPaused flag cleared. Error and state are reset for
            // every task, and CurrentParagraph and PrintedCount are kept, so the run resumes at
            // that paragraph. If another task is active, this one waits in the list until
            // OnPrintTaskCompleted picks it up.
            if (CurrentPrintTask == printTask)
            {
                printTask.IsPaused = false;
            }
            printTask.PrinterError = PrinterError.NoError;
            printTask.State = PrintTaskState.Waiting;
            AddPrintTask(printTask);
        } 
        /// <summary>
        /// 获得打印图片像素信息 
        /// </summary>
        /// <returns></returns>
        protected virtual Bitmap GetActualPrintBitmap(PrintItem printItem)
        {
            // When both margins are zero, this is the caller's own bitmap, not a copy.
            printItem = GetActualPrintItem(printItem);
            return printItem.Image;
        }
        /// <summary>
        /// 打印
        /// </summary>
        public PrintTask Print(PrintItem printItem)
        {
            // Creates the task and queues it in one step.
            PrintTask printTask = CreatePrintTask(printItem); 
            AddPrintTask(printTask);
            return printTask;
        }
        public PrintTask CreatePrintTask(PrintItem printItem) {
            PrintTask printTask = new PrintTask();
            printTask.SelectedPrinter = this;
            printTask.PrintItem = printItem;
            // Printing starts at the first paragraph, or with none if the list is empty.
            // Paragraphs must not be null, and the caller must assign GetPrintImageHandler before
            // the task runs.
            printTask.CurrentParagraph = printItem.Paragraphs.FirstOrDefault();
            return printTask;
        }
        /// <summary>
        /// 添加任务
        /// </summary>
        public void Do(PrintTask printTask)
        {
            // Queues a task that the caller built, for example with CreatePrintTask.
            AddPrintTask(printTask);
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        protected void AddPrintTask(PrintTask printTask)
        {
            // The lock guards the list against the worker thread, which removes and searches
            // tasks. OnNewPrintTask runs outside the lock.
            lock (_objectForLockTaskList)
            {
                PrintTaskList.Add(printTask);
            }
            OnNewPrintTask(printTask);
        }
        /// <summary>
        /// 当新任务添加时
        /// </summary>
        private void OnNewPrintTask(PrintTask printTask)
        {
            // Starts the task now when no task is active: there is none, or the last one ended
            // Canceled, Completed or Fault. A Paused current task still counts as active, so new
            // tasks wait behind it.
            if (CurrentPrintTask == null ||
                CurrentPrintTask.State == PrintTaskState.Canceled ||
                CurrentPrintTask.State == PrintTaskState.Completed || CurrentPrintTask.State == PrintTaskState.Fault)
            {
                CurrentPrintTask = printTask;
                ExecutePrintTask(printTask);
            }
            else if (CurrentPrintTask == printTask)
            {
                // A task re-added while it is still current, as ContinueTask does, is run again
                // straight away.
                ExecutePrintTask(printTask);
            }
        }

        protected virtual PrinterError DoPrint(PrintItem printItem)
        { 
            // Turns the item into device packages and sends them, returning the first send error.
            var printDatas = GetPrintDataList(printItem);
            return Send(printDatas);
        }

        /// <summary>
        /// 执行任务（子类可以重载这个方法）
        /// </summary>
        protected virtual void ExecutePrintTask(PrintTask printTask)
        {
            lock (_objectForLockTaskList)
            {
                // Taking the task off the list first keeps OnPrintTaskCompleted from choosing it
                // again as the next task.
                PrintTaskList.Remove(printTask);
            }
            // Both states are set on the calling thread, before the worker thread exists.
            printTask.State = PrintTaskState.Printing;
            State = PrinterState.Printing;
            _printTaskThread = new Thread(() =>
                {
                    try
                    {
                        //已打印的张数
                        int printedCountTemp = printTask.PrintedCount;
                        // Counting starts from PrintedCount, so a resumed task continues its
                        // numbering. Example: with 5 paragraphs and 2 already done,
                        // CurrentPageIndex starts at 2 and TotalPageCount is 5.
                        CurrentPageIndex = printedCountTemp;
                        int totalPageCountTemp = printTask.PrintItem.Paragraphs.Count;
                        TotalPageCount = totalPageCountTemp;

                        // Hook that receives a repeat count of 1; the base does nothing.
                        Initalize(1);

                        // A failed start faults the task with the device's last error and hands
                        // control to OnPrintTaskCompleted.
                        if (!OnPrintTaskBegin(printTask))
                        {
                            printTask.PrinterError = GetLastError();
                            printTask.State = PrintTaskState.Fault;
                            OnPrintTaskCompleted(printTask);
                            return;
                        }
                        if (!WaitForPrinterReady())
                        {
                            printTask.PrinterError = GetLastError();
                            printTask.State = PrintTaskState.Fault;
                            OnPrintTaskCompleted(printTask);
                            return;
                        }

                        PrintItem printItem = printTask.PrintItem;

                        int startIndex = 0;
                        if (printTask.CurrentParagraph != null)
                        {
                            // Resumes at the stored paragraph rather than at the start.
                            startIndex = printItem.Paragraphs.IndexOf(printTask.CurrentParagraph);
                        }
                        for (int i = startIndex; i < printItem.Paragraphs.Count; i++)
                        {
                            // The shared PrintItem is overwritten for each paragraph, so its Image
                            // and split-line values always describe the paragraph being handled.
                            printTask.CurrentParagraph = printItem.Paragraphs[i];
                            printTask.PrintItem.Image = printTask.GetBitmap(printTask.CurrentParagraph);
                            printTask.PrintItem.SplitLineOffset = printTask.CurrentParagraph.SplitLineOffset;
                            printTask.PrintItem.SplitLineLength = printTask.CurrentParagraph.SplitLineLength;

                            // A cancel or fault set from another thread is noticed here, once per
                            // paragraph. The current paragraph is not printed and stays in
                            // CurrentParagraph, so a resume restarts at it.
                            if (printTask.State == PrintTaskState.Canceled || printTask.State == PrintTaskState.Fault)
                            {
                                OnPrintTaskCompleted(printTask);
                                return;
                            }
                            if (printTask.State == PrintTaskState.Paused)
                            {
                                OnPrintTaskCompleted(printTask);
                                return;
                            }
                            printTask.State = PrintTaskState.Printing;

                            // A paragraph with no image faults the task with UnknowError instead
                            // of sending empty data.
                            if (printTask.PrintItem.Image == null)
                            {
                                if (printTask.State == PrintTaskState.Printing)
                                {
                                    printTask.PrinterError = PrinterError.UnknowError;
                                    printTask.State = PrintTaskState.Fault;
                                    OnPrintTaskCompleted(printTask);
                                    return;
                                }
                            }


                            // Example: with 3 paragraphs resumed at index 1, index 1 has
                            // IsAtTheStart and index 2 has IsAtTheEnd.
                            printTask.PrintItem.IsAtTheStart = i == startIndex;
                            printTask.PrintItem.IsAtTheEnd = i >= printItem.Paragraphs.Count - 1;
                            PrinterError error = DoPrint(printTask.PrintItem);//打印 
                            if (error != PrinterError.NoError)
                            {
                                printTask.PrinterError = error;
                                printTask.State = PrintTaskState.Fault;
                                OnPrintTaskCompleted(printTask);
                                return;
                            }
                            // Pages are counted only after a successful send, and the running
                            // total is passed to UpdateProgress.
                            printedCountTemp++;
                            CurrentPageIndex = printedCountTemp;

                            printTask.UpdateProgress(printedCountTemp);
                            // OnPrintTaskEnd runs once the last page is sent, before the final
                            // ready wait.
                            if (printedCountTemp >= totalPageCountTemp)
                            {
                                OnPrintTaskEnd(printTask);
                            }
                            if (!WaitForPrinterReady())
                            {
                                printTask.PrinterError = GetLastError();
                                printTask.State = PrintTaskState.Fault;
                                OnPrintTaskCompleted(printTask);
                                return;
                            }
                            // PrintedCount grows only after the device reports ready. If that wait
                            // fails, page progress has already advanced but PrintedCount has not,
                            // so a resume prints that page again.
                            printTask.PrintedCount++;
                        }
                        // The loop has finished; this assignment has no effect if the task was
                        // cancelled meanwhile.
                        printTask.State = PrintTaskState.Completed;
                    }
                    catch (Exception ex)
                    {
                        // Any exception is logged and reported as Offlined, whatever its cause.
                        LogUtil.Log(ex);
                        printTask.PrinterError = PrinterError.Offlined;
                        printTask.State = PrintTaskState.Fault;
                    }
                    // Reached after success or after the catch. Every early return above has
                    // already called OnPrintTaskCompleted itself.
                    OnPrintTaskCompleted(printTask);
                });
            // Background, so an unfinished print thread does not keep the process alive.
            _printTaskThread.IsBackground = true;
            _printTaskThread.Start();
        } 

        public PrinterError? LastError { get; protected set; }

        public virtual PrinterError? GetLastError()
        {
            // Returns LastError, which subclasses set; it is null until one does.
            return LastError;
        }

        /// <summary>
        /// 当打印任务完成时(子类可以重载这个方法)
        /// </summary>
        /// <param name="printTask"></param>
        protected virtual void OnPrintTaskCompleted(PrintTask printTask)
        {
            // Clears CurrentPrintTask only if it still refers to this task. Runs on the finishing
            // print thread, so the next task's thread is started from there, as the current task.
            if (CurrentPrintTask == printTask)
            {
                CurrentPrintTask = null;
            }
            PrintTask nextTask = null;
            // The printer goes Idle even when a next task follows, so listeners see Idle and then
            // Printing.
            State = PrinterState.Idle;
            lock (_objectForLockTaskList)
            {
                // Picks the first Waiting task in insertion order; tasks in other states stay in
                // the list. ExecutePrintTask below starts a fresh thread, and the finishing thread
                // then ends.
                nextTask = PrintTaskList.FirstOrDefault(t => t.State == PrintTaskState.Waiting);
            }
            if (nextTask != null)
            {
                CurrentPrintTask = nextTask;
                ExecutePrintTask(nextTask);
            }
        }
        /// <summary>
        /// 当打印任务取消时(子类可以重载这个方法)
        /// </summary>
        /// <param name="printTask"></param>
        protected virtual void OnPrintTaskCancel(PrintTask printTask)
        {
        }
        /// <summary>
        /// 当打印任务故障时(子类可以重载这个方法)
        /// </summary>
        /// <param name="printTask"></param>
        protected virtual void OnPrintTaskFault(PrintTask printTask)
        {
        }

        /// <summary>
        /// 设置循环次数 
        /// </summary>
        protected virtual void Initalize(int printCount)
        {
        }


    }
}
