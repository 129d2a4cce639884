/*
 * Drives the P800, using the custom protocol plus half-cut and material settings. OnPrintTaskBegin
 * sends this task's settings and resets the task's row counter and half-cut queue. GetPrintData
 * then emits each image row as a line command, counts rows in PrintRowIndex, and inserts a
 * half-cut when a queued row is reached. OnPrintTaskEnd feeds the media to the last cut point and
 * 150 rows beyond it. PixelCountPerMM depends on the current task's material, so all three steps
 * convert millimetres to rows with the same factor only while the same task is current.
 */
using USB;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using TubeMarking.Models;
using Utils;
using Print.Printers.Categorys;

namespace Print.Printers
{
    /// <summary>
    /// P800
    /// </summary>
    public class P800 : PTCustomPrinter
    {
        /// <summary>
        /// Distance in mm from the print head to the cutter line. OnPrintTaskBegin sets it for each
        /// task, and it is converted to rows whenever a cut is queued or the media is fed to the
        /// cut.
        /// </summary>
        protected double _actualCutPosition = 38;

        public P800(string vpath)
            : base(vpath)
        {
        }

        protected override double PixelCountPerMM
        {
            get
            {
                // Dots per inch for the current task's material: HT and HS materials use 324,
                // while Norm, any other material, or no task use 304.8. For example, 304.8 / 25.4
                // = 12 dots per mm, and 324 / 25.4 ≈ 12.76.
                double result = 304.8;

                if (CurrentPrintTask != null)
                {
                    switch (CurrentPrintTask.PrintItem.Material)
                    {
                        case TubeMarking.Models.Material.Norm221_415: break;
                        case TubeMarking.Models.Material.Norm_420_415: break;
                        case TubeMarking.Models.Material.Norm_420_615: break;
                        case TubeMarking.Models.Material.HT221_415: result = 324; break;
                        case TubeMarking.Models.Material.HT_420_415: result = 324; break;
                        case TubeMarking.Models.Material.HT_420_615: result = 324; break;
                        case TubeMarking.Models.Material.HS_420_415: result = 324; break;
                        case TubeMarking.Models.Material.HS_420_530: result = 324; break;
                        case TubeMarking.Models.Material.HS_430_615: result = 324; break;
                        default: result = 304.8;break; 
                    }
                }

                return result / 25.4;
            }
            set
            {
                // Stores the value in the base property; the getter above computes its own value
                // from the material.
                base.PixelCountPerMM = value;
            }
        }
      
        /// <summary>
        /// 开始打印
        /// </summary>
        /// <param name="printTask"></param>
        protected override bool OnPrintTaskBegin(PrintTask printTask)
        {
            // Each setting is sent as its own command before any row data of the task.
            SetPrintDensity(printTask.PrintItem.Density);
            SetHalfCutMode(printTask.PrintItem.HalfCutMode);
            SetHalfCutDepth(printTask.PrintItem.HalfCutDepth);
            SetMatarial(printTask.PrintItem.Material);
            // Row counting restarts at 0, so queued half-cut rows are measured from the start of
            // this task.
            printTask.PrintRowIndex = 0;
            CurrentPrintTask.HalfCutPositions = new Queue<int>();

            // Cutter distance minus the material's top fix. With the 38 and 0 returned here, this
            // is 38 mm.
            _actualCutPosition = GetCutRelativePosition(printTask.PrintItem.Material) + -GetImageTopFix(printTask.PrintItem.Material);

            if (printTask.PrintItem.HalfCutMode == HalfCutMode.PingPong)
            {
                // In PingPong mode the top margin shortens the distance, and the first half-cut is
                // queued at that many rows. For example, MarginTop 2 mm with a Norm material gives
                // ceil(36 × 12) = 432.
                _actualCutPosition += -printTask.PrintItem.MarginTop;
                CurrentPrintTask.HalfCutPositions.Enqueue((int)Math.Ceiling(_actualCutPosition * PixelCountPerMM));
            }

            return true;
        }

        /// <summary>
        /// 获取切刀切割中线距离打印头距离
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        protected virtual double GetCutRelativePosition(TubeMarking.Models.Material material)
        {
            return 38;
        }

        public override bool WaitForPrinterReady(int timeOut = 60000)
        {
            // Forces the error query even when the printer reports idle. The base Send still calls
            // the two-argument overload with false.
            return WaitForPrinterReady(true, timeOut);
        }

        /// <summary>
        /// 半切
        /// </summary>
        protected virtual void HalfCut()
        {
            var ccb = CustomCommandBytes.HalfCut;
            UsbDevice.WriteAndRead(ccb, 2000);
        }

        protected override void OnPrintTaskEnd(PrintTask printTask)
        {
            LogUtil.Debug("PrintTaskEnd");
            // Base end handling runs before the tail below is built and written.
            base.OnPrintTaskEnd(printTask);

            var list = new List<byte>();

            //半切
            if (printTask.PrintItem.HalfCutMode == HalfCutMode.PingPong)
            {
                // Each remaining queued cut gets enough single-row feeds to reach its row, then a
                // half-cut. A position already passed gets no feed and is cut at once. Each
                // three-byte feed sequence is counted as one row.
                while (printTask.HalfCutPositions.Count > 0)
                {
                    var newHalfCutPosition = printTask.HalfCutPositions.Dequeue();
                    var moveRows = newHalfCutPosition - printTask.PrintRowIndex;
                    for (var i = 0; i < moveRows; i++)
                    {
                        printTask.PrintRowIndex++;
                        list.AddRange(new byte[] { 0x16, 0x01, 0x00 });
                    }
                    list.AddRange(CustomCommandBytes.HalfCut);
                }

                list.AddRange(new byte[] { 0x16, 0x01, 0x00 }); //保证最后半切要到图像之后
            }
            else //精确切割
            {
                //距离切割
                var actualPosition = (int)Math.Ceiling(_actualCutPosition * PixelCountPerMM);
                // Feeds the cut distance in steps of at most 255 rows. For example, 456 rows (38
                // mm at 12 dots per mm) become one step of 255 and one of 201.
                var moveCount = (int)Math.Floor(actualPosition / 255.0);
                for (var i = 0; i < moveCount; i++)
                {
                    list.AddRange(CustomCommandBytes.Forward);
                    list.Add(0xFF);
                    printTask.PrintRowIndex += (0xFF);
                }

                var lastCount = actualPosition - moveCount * 255;
                list.AddRange(CustomCommandBytes.Forward);
                list.Add((byte)lastCount);
                printTask.PrintRowIndex += lastCount;
            }


            //切割之后再多走150个点
            for (var i = 0; i < 150; i++)
            {
                printTask.PrintRowIndex++;
                list.AddRange(new byte[] { 0x16, 0x01, 0x00 });
            }

            //打印所有剩余内容
            UsbDevice.Write(list.ToArray(), 10000);
        }

        /// <summary>
        /// 设置半切模式
        /// </summary>
        /// <param name="halfCutMode"></param>
        protected virtual void SetHalfCutMode(TubeMarking.Models.HalfCutMode halfCutMode)
        {
            var ccb = CustomCommandBytes.SetHalfCutMode;
            // The HalfCutMode value itself is sent as the device byte.
            ccb[ccb.Length - 1] = (byte)halfCutMode;
            UsbDevice.WriteAndRead(ccb, 2000);
        }

        /// <summary>
        /// 设置半切深度
        /// </summary>
        /// <param name="halfCutDepth"></param>
        protected virtual void SetHalfCutDepth(int halfCutDepth)
        {
            var ccb = CustomCommandBytes.SetHalfCutDepth;
            // Depth is sent zero-based: depth 1 goes out as 0.
            ccb[ccb.Length - 1] = (byte)(halfCutDepth - 1);
            UsbDevice.WriteAndRead(ccb, 2000);
        }

        protected virtual void SetMatarial(TubeMarking.Models.Material material)
        {
            // A material with no matching P800Material name sends no command.
            var p800Material = GetMaterial(material);
            if (p800Material.HasValue)
            {
                var ccb = CustomCommandBytes.SetMataril;
                ccb[ccb.Length - 1] = p800Material.Value;
                UsbDevice.WriteAndRead(ccb, 2000);
            }
        }

        /// <summary>
        /// Maps by enum name, not by number. A Material whose name is also a P800Material member
        /// returns that member's value as a byte; any other name, or a value with no name, gives
        /// null.
        /// </summary>
        public virtual byte? GetMaterial(TubeMarking.Models.Material material)
        {
            var p800MaterialStr = Enum.GetName(typeof(TubeMarking.Models.Material), material);
            TubeMarking.Models.P800Material p800Material;
            if (Enum.TryParse<TubeMarking.Models.P800Material>(p800MaterialStr, out p800Material))
            {
                return (byte)p800Material;
            }
            return null;
        }

        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();

            DefaultName = "P800";
            DefaultMarginLeft = 0;
            DefaultMarginTop = 0;
            DefaultMarginRight = 0;
            IconPath = @"pack://application:,,,/Print;component/Images/P800.png";

            // 324 dpi gives about 12.76 dots per mm. MaxPrintWidth 48 replaces the 60 set by
            // PTCustomPrinter.
            DPI = 324;
            PixelCountPerMM = DPI / 25.4;
            MaxPrintWidth = 48;
        }

        private bool IsHalfCutPosition()
        {
            // True once the printed row count reaches the earliest queued half-cut row; an empty
            // queue never matches.
            if (CurrentPrintTask.HalfCutPositions.Count <= 0) return false;

            var distancePoint = CurrentPrintTask.HalfCutPositions.Peek();
            return CurrentPrintTask.PrintRowIndex >= distancePoint;
        }

        public override PrintItem GetActualPrintItem(PrintItem printItem)
        {
            var leftFix = GetImageLeftFix(printItem.Material);
            // Returns the same item when there are no margins and no left fix. Otherwise it builds
            // a new item with margins zeroed and the image translated by the margins in dots, so
            // the margins are applied only once. For example, MarginLeft 2 mm at 12 dots per mm
            // gives 24 pixels; the top margin is rounded up, and the left margin is truncated.
            if (printItem.MarginLeft == 0 && printItem.MarginTop == 0 && leftFix == 0) return printItem;

            var actualPrintItem = new PrintItem();
            actualPrintItem.Paragraphs = printItem.Paragraphs;
            actualPrintItem.Image = new Bitmap(printItem.Image);
            actualPrintItem.Density = printItem.Density;
            actualPrintItem.HalfCutMode = printItem.HalfCutMode;
            actualPrintItem.HalfCutDepth = printItem.HalfCutDepth;
            actualPrintItem.Material = printItem.Material;
            actualPrintItem.MarginLeft = 0;
            actualPrintItem.MarginTop = 0;
            actualPrintItem.Density = printItem.Density;

            var totalMarginLeft = 0;

            var marginPointLeft = (int)(totalMarginLeft + printItem.MarginLeft * PixelCountPerMM);
            var marginPointTop = (int)Math.Ceiling(printItem.MarginTop * PixelCountPerMM);
            // The intermediate copy is disposed once TranslateBitmap has produced the translated
            // image.
            using (Bitmap copy = actualPrintItem.Image)
            {
                actualPrintItem.Image = Utils.ImageUtil.TranslateBitmap(copy, marginPointLeft, marginPointTop);
            }

            return actualPrintItem;
        }

        /// <summary>
        /// 获取图片内容向上的偏移量（毫米）
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        protected virtual double GetImageTopFix(TubeMarking.Models.Material material)
        {
            return 0;
        }

        protected virtual double GetImageLeftFix(TubeMarking.Models.Material material)
        {
            return 0;
        }

        /// <summary>
        /// 获取打印数据
        /// </summary>
        /// <param name="printItem"></param>
        /// <returns></returns>
        public override byte[] GetPrintData(PrintItem printItem)
        {
            var actualPrintItem = GetActualPrintItem(printItem);
            // Row width comes from the original image width, rounded up. For example, 100 pixels
            // give 13 bytes, with the last byte holding 4 pixels in its high bits and zeros below.
            var pixelCountInAByte = printItem.Image.Width / 8.0;
            var width = Math.Ceiling(pixelCountInAByte);

            var list = new List<byte>();
            var valueArr = new int[] { 128, 64, 32, 16, 8, 4, 2, 1 };

            //计算
            var bitmap = actualPrintItem.Image;
            var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            // A separator line is drawn before the image only when IsAtTheStart is set; the call
            // after the rows adds one at the end.
            if (printItem.IsAtTheStart)
            {
                InsertLine(printItem, actualPrintItem, list, valueArr); //打印前插入横线
            }

            unsafe
            {
                var ptr = (byte*)data.Scan0;
                for (int h = 0; h < bitmap.Height; h++)
                {
                    list.AddRange(CustomCommandBytes.PrintLine);
                    list.Add((byte)width);
                    int tone_index = 0;
                    int loopCount = 0;
                    for (int i = 0; i < width; i++)
                    {
                        int bitCount = 0;
                        // loopCount stops at the bitmap width, so the unused bits of the last byte
                        // stay clear.
                        for (int j = 0; j < 8 && loopCount < bitmap.Width; j++, loopCount++)
                        {
                            //判断当前是否是黑色
                            //获取RGB值
                            int r = ptr[tone_index];
                            byte g = (ptr + tone_index)[1];
                            byte b = (ptr + tone_index)[2];
                            // A pixel prints as black if any channel byte is below 150.
                            if (!(r >= 150 && g >= 150 && b >= 150))
                            {
                                int temp = valueArr[j];
                                bitCount += temp;
                            }
                            tone_index += 3;
                        }
                        list.Add((byte)bitCount);
                    }
                    ptr += data.Stride;
                    // Each emitted row advances the task's row counter, which the half-cut queue
                    // is measured against.
                    CurrentPrintTask.PrintRowIndex++;
                    //计算半切点
                    if (printItem.HalfCutMode == HalfCutMode.PingPong)
                    {
                        // At most one half-cut is emitted per row, right after the row that
                        // reaches the queued position.
                        if (IsHalfCutPosition()) //当前是半切点
                        {
                            list.AddRange(CustomCommandBytes.HalfCut);
                            CurrentPrintTask.HalfCutPositions.Dequeue();
                        }
                    }
                }

                if (printItem.HalfCutMode == HalfCutMode.PingPong)
                {
                    // Queues the next half-cut one cut distance past this image's last row, so it
                    // is emitted during the next image's rows or by OnPrintTaskEnd.
                    CurrentPrintTask.HalfCutPositions.Enqueue(CurrentPrintTask.PrintRowIndex  + (int)Math.Ceiling(_actualCutPosition * PixelCountPerMM));
                }

                InsertLine(printItem, actualPrintItem, list, valueArr); //打印高度不为0时：在末尾插入横线
            }
            bitmap.UnlockBits(data);
            data = null;
            // A translated copy is this call's own; the caller's image stays.
            if (actualPrintItem != printItem)
            {
                bitmap.Dispose();
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            return list.ToArray();
        }

        protected virtual void InsertLine(PrintItem printItem, PrintItem actualPrintItem, List<byte> imageBytes, int[] valueArr)
        {
            // For Line and Configurable modes, appends three identical rows covering 8 leading
            // blank columns plus the image width; other modes add nothing. Line sets every image
            // column, and Configurable alternates 4 set and 4 clear columns. For example, width
            // 384 gives 392 columns, or 49 bytes per row: the first byte is 0, then 0xFF for Line
            // or 0xF0 for Configurable.
            var preMarginColumns = 8;
            var actualPreMargin = 0 ;
            var mainArea = actualPrintItem.Image.Width;

            if (printItem.HalfCutMode == HalfCutMode.Line || printItem.HalfCutMode == HalfCutMode.Configurable)
            {
                var visibleArr = new System.Collections.BitArray(preMarginColumns + mainArea);

                if (printItem.HalfCutMode == HalfCutMode.Line)
                {
                    for (var index = preMarginColumns; index < preMarginColumns + mainArea; index++)
                    {
                        // With actualPreMargin at 0, this test holds for every column in the
                        // range.
                        if (preMarginColumns + mainArea - index > actualPreMargin) visibleArr[index] = true;
                    }
                }
                else
                {
                    var isDrawing = true;
                    var drawIndex = 0;
                    for (var index = preMarginColumns; index < preMarginColumns + mainArea; index++)
                    {
                        if (isDrawing)
                        {
                            if (preMarginColumns + mainArea - index > actualPreMargin) visibleArr[index] = true;
                        }

                        drawIndex++;

                        // Toggles after every four columns, giving dashes of 4 on and 4 off that
                        // start with on.
                        if (drawIndex >= 4)
                        {
                            isDrawing = !isDrawing;
                            drawIndex = 0;
                        }
                    }
                }

                for (var i = 0; i < 3; i++)
                {
                    imageBytes.AddRange(CustomCommandBytes.PrintLine); //打印一行
                    var drawCount = (int)Math.Ceiling(visibleArr.Length / 8.0);
                    imageBytes.Add((byte)(drawCount));
                    for (var j = 0; j < drawCount; j++)
                    {
                        var bitSum = 0;
                        for (var k = 0; k < 8; k++)
                        {
                            var index = j * 8 + k;
                            if (index >= visibleArr.Length)
                            {
                                break;
                            }
                            if (visibleArr[index])
                            {
                                bitSum += valueArr[k];
                            }
                        }
                        imageBytes.Add((byte)bitSum);
                    }
                }
            }
        }
    }
}
