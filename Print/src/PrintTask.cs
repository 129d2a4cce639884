/*
 * Holds one print job's data, its state and its progress, and raises events as the Printer worker
 * thread drives it. Printer.ExecutePrintTask reads PrintItem and CurrentParagraph and asks
 * GetBitmap for each paragraph's image. It then reports through UpdateProgress and PrintedCount
 * and changes State, which fires StateChanged. Once State is Canceled, the setter drops every
 * later change, so a cancelled task stays cancelled even while the worker thread keeps assigning
 * states.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TubeMarking.Models;

namespace Print
{
    /// <summary>
    /// 打印任务
    /// </summary>
    public class PrintTask
    {
        private PrintTaskState _state = PrintTaskState.Waiting;
        /// <summary>
        /// 打印任务
        /// </summary>
        public PrintTask()
        {
            // Each task gets its own Guid, set once here.
            ID = Guid.NewGuid();
            HalfCutPositions = new Queue<int>();
        }

        /// <summary>
        /// 是否已暂停
        /// </summary>
        public bool IsPaused { get; set; }
        /// <summary>
        /// 已打印的张数
        /// </summary>
        public int PrintedPageCount { get; private set; }
        /// <summary>
        /// 已打印数量,如果打印一个数组列，则数量会叠加 
        /// </summary>
        public int PrintedCount { get; set; }
        /// <summary>
        /// 正在打印的段落
        /// </summary>
        public ParagraphIndexInfo CurrentParagraph { get; set; }
        /// <summary>
        /// 打印数据，如果打印一个数组列，则此属性会Reset
        /// </summary>
        public PrintItem PrintItem { get; set; }
        /// <summary>
        /// 选择的打印机
        /// </summary>
        public IPrinter SelectedPrinter { get; set; }

        /// <summary>
        /// Supplies the bitmap for a paragraph; Printer.Print(Bitmap, ...) sets it to return the
        /// same bitmap whatever paragraph is passed.
        /// </summary>
        public GetPrintImageHandler GetPrintImageHandler { get; set; }
         
        /// <summary>
        /// 该打印任务执行的状态
        /// </summary>
        public PrintTaskState State
        {
            get { return _state; }
            set
            {
                // Assigning the current state again raises no event.
                if (value != _state)
                {
                    // Canceled is terminal: later assignments, such as the worker thread setting
                    // Printing or Completed, or ContinueTask setting Waiting, are dropped without
                    // an event.
                    if (_state == PrintTaskState.Canceled) return;
                    _state = value;
                    if (StateChanged != null)
                    {
                        StateChanged(this, value);
                    }
                }
            }
        }
        public PrinterError? PrinterError { get; set; }
        public Guid ID { get; private set; }
        public void Cancel()
        {
            // Only a Waiting or Printing task moves to Canceled; Paused, Completed or Fault tasks
            // are left unchanged. The worker thread sees the cancellation at its next
            // per-paragraph check.
            if (State == PrintTaskState.Waiting || State == PrintTaskState.Printing)
            {
                State = PrintTaskState.Canceled;
            }
        }
        /// <summary>
        /// 当打印状态改变时
        /// </summary>
        public event PrintTaskStateChangedEventHandler StateChanged;
        /// <summary>
        /// 当打印进度改变时
        /// </summary>
        public event PrintProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// 当打印页改变时
        /// </summary>
        public event PrintProgressChangedEventHandler PageIndexChanged;
        public void UpdatePageIndex(int pageIndex)
        {
            if (PageIndexChanged != null)
            {
                PageIndexChanged(this, pageIndex);
            }
        }
        /// <summary>
        /// Takes an absolute count, not an increment; Printer passes its running total, which
        /// includes pages printed before a resume.
        /// </summary>
        public void UpdateProgress(int printedPageCount)
        {
            PrintedPageCount = printedPageCount;
            if (ProgressChanged != null)
            {
                ProgressChanged(this, printedPageCount);
            }
        }
        /// <summary>
        /// Invokes GetPrintImageHandler directly, so it must be assigned before the task runs; on a
        /// print thread the resulting NullReferenceException is caught and the task faults as
        /// Offlined.
        /// </summary>
        public Bitmap GetBitmap(ParagraphIndexInfo paragraphIndexInfo) {
            return GetPrintImageHandler(paragraphIndexInfo);
        }

        #region 扩展属性
        internal int PrintRowIndex { get; set; }
        internal Queue<int> HalfCutPositions { get; set; }
        internal int LengthFromLastCheck { get; set; }



        /// <summary>
        /// Raises WrongRibbonColor with empty EventArgs when any handler is attached.
        /// </summary>
        public virtual void OnWrongRibbonColr() {
            if (WrongRibbonColor != null ) WrongRibbonColor(this, new EventArgs());
        }
        /// <summary>
        /// Raises LidNotClosedAfterChangedRibbon with empty EventArgs when any handler is attached.
        /// </summary>
        public virtual void OnLidNotClosedAfterChangedRibbon() {
            if (LidNotClosedAfterChangedRibbon != null) LidNotClosedAfterChangedRibbon(this, new EventArgs());
        }

        public event EventHandler WrongRibbonColor;

        public event EventHandler LidNotClosedAfterChangedRibbon;

        #endregion

    }
}
