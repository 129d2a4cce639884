/*
 * Drives a USB label printer that speaks a custom byte protocol. GetPrintData turns a bitmap into
 * one parameter header followed by one line command per row, and Send pushes the resulting
 * packages, waiting between them for the printer to report ready. Readiness comes from polling a
 * one-byte state reply in WaitForPrinterReady. When that reply's error bit is set, OnError asks
 * for an error reply, maps it onto PrinterError and, if no error is found there, checks the
 * ribbon. LastError is the shared result: WaitForPrinterReady resets it, OnError and CheckRibbon
 * set it, and Send and GetLastError report it.
 */
using System;
using System.Collections.Generic;
using Print;
using Utils;
using System.Collections;
using System.Drawing.Imaging;
using System.Drawing;
using System.Threading;

namespace Print.Printers.Categorys
{
    public class PTCustomPrinter : USBPrinter
    {
        /// <summary>
        /// Cached result of GetMaxBufferSize; it is null until the first query, and after that the
        /// printer is not asked again.
        /// </summary>
        protected int? _maxBufferSize = null;

        public PTCustomPrinter(string vPath)
            : base(vPath)
        {
        }

        protected override void InitializeDefaultProperty()
        {
            // Base defaults are applied first, so the custom command mode and the width of 60 set
            // here replace them.
            base.InitializeDefaultProperty();
            MaxPrintWidth = 60;
            PrintCmdMode = PrintCmdMode.Custom;
        }

        protected override bool OnPrintTaskBegin(PrintTask printTask)
        {
            return base.OnPrintTaskBegin(printTask);
        }

        /// <summary>
        /// Reads the buffer size once and caches it. A two-byte reply is read low byte first, e.g.
        /// 0x00, 0x20 gives 0 + 32 × 256 = 8192. A missing reply, or one of any other length, falls
        /// back to 5612, and that fallback is cached too.
        /// </summary>
        public int GetMaxBufferSize()
        {
            if (_maxBufferSize.HasValue)
            {
                return _maxBufferSize.Value;
            }
            else
            {
                var datas = UsbDevice.WriteAndRead(CustomCommandBytes.GetBufferSize, 2000);
                if (datas == null || datas.Length != 2)
                {
                    _maxBufferSize = 5612;
                }
                else
                {
                    _maxBufferSize = datas[0] + datas[1] * 256;
                }
            }

            return _maxBufferSize.Value;
        }

        public override PrinterError? GetLastError()
        {
            return LastError;
        }

        public override void SetPaperType(PaperGapType paperType)
        {
            byte[] _ccb = null;
            switch (paperType)
            {
                case PaperGapType.None: _ccb = CustomCommandBytes.SetPaperType_Continuous; break;
                case PaperGapType.Gap: _ccb = CustomCommandBytes.SetPaperType_Gap; break;
                case PaperGapType.Black: _ccb = CustomCommandBytes.SetPaperType_Black; break;
            }

            // Hole and Unset have no command in the switch, so for them nothing is sent.
            if (_ccb != null)
            {
                UsbDevice.WriteAndRead(_ccb, 2000);
            }
        }

        public override void SetPrintDensity(int density)
        {
            var ccb = CustomCommandBytes.SetPrintDensity;
            // The printer takes this setting zero-based: density 3 goes out as byte 2. The value
            // is written into the last byte of the command array obtained from CustomCommandBytes,
            // and then the command is sent.
            ccb[ccb.Length - 1] = (byte)(density - 1);
            UsbDevice.WriteAndRead(ccb, 2000);
        }

        public override void SetPrintSpeed(int speed)
        {
            var ccb = CustomCommandBytes.SetPrintSpeed;
            // Same zero-based encoding as density: speed 1 is sent as 0.
            ccb[ccb.Length - 1] = (byte)(speed - 1);
            UsbDevice.WriteAndRead(ccb, 2000);
        }

        /// <summary>
        /// 获取打印数据
        /// </summary>
        /// <param name="printItem"></param>
        /// <returns></returns>
        public override byte[] GetPrintData(PrintItem printItem)
        {
            var bitmap = GetActualPrintBitmap(printItem);

            #region 准备相应变量
            double byteSize = 8;
            // Only whole bytes are sent, so a 100-pixel-wide bitmap gives 12 bytes and its last 4
            // columns are not printed. The count is also written into single bytes below, which
            // holds for up to 255 bytes (2040 pixels).
            int printBytesSum = (int)Math.Floor(bitmap.Width / byteSize); // 每行打印的点数，宽
            int bitmapHeight = bitmap.Height; // 打印的高度

            var list = new List<byte>();

            // The job is sent as page 1 of 1, with inversion off.
            byte pageCount = 0x01;
            byte pageNumber = 0x01;

            byte invert = 0x00;

            // Height is split into a low and a high byte. Example: 300 rows gives heightResidue =
            // 44 and heightTimes = 1.
            int heightTimes = bitmapHeight / 256;
            int heightResidue = bitmapHeight % 256;

            // offset is always 0, so both offset bytes are 0.
            var offset = 0;
            int offsetResidue = offset % 256;
            int offsetTimes = offset / 256;
            #endregion

            #region 添加参数指令
            // The header declares the height and the row width before any row data, so these
            // values must match the rows built below.
            list.AddRange(CustomCommandBytes.SetLabelParameters);

            // Byte order: height low, height high, offset low, offset high, row bytes, invert,
            // page count, page number.
            list.Add((byte)heightResidue);
            list.Add((byte)heightTimes);
            list.Add((byte)offsetResidue);
            list.Add((byte)offsetTimes);
            list.Add((byte)printBytesSum);
            list.Add(invert);
            list.Add(pageCount);
            list.Add(pageNumber);
            #endregion

            #region 转换图像为位图

            // Row data is collected separately so that its total length can be written ahead of
            // it.
            var imageBytes = new List<byte>();

            //位与值
            var valueArr = new int[] { 128, 64, 32, 16, 8, 4, 2, 1 };

            //计算
            var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            unsafe
            {
                var ptr = (byte*)data.Scan0;
                // Each row becomes PrintLine, then the byte count, then the packed bytes. The
                // leftmost pixel of each group of eight goes in the high bit (128).
                for (int h_index = 0; h_index < bitmap.Height; h_index++)
                {
                    imageBytes.AddRange(CustomCommandBytes.PrintLine);
                    imageBytes.Add((byte)printBytesSum);
                    int tone_index = 0;
                    for (int i = 0; i < printBytesSum; i++)
                    {
                        int bitCount = 0;
                        for (int j = 0; j < byteSize; j++)
                        {
                            //判断当前是否是黑色
                            //获取RGB值
                            int r = ptr[tone_index];
                            byte g = (ptr + tone_index)[1];
                            byte b = (ptr + tone_index)[2];
                            // A pixel prints as black unless all three channel bytes are at least
                            // 150. Light greys therefore stay white, and one dark channel is
                            // enough to print.
                            if (!(r >= 150 && g >= 150 && b >= 150))
                            {
                                int temp = valueArr[j];
                                bitCount += temp;
                            }
                            tone_index += 3;
                        }
                        imageBytes.Add((byte)bitCount);
                    }
                    // Stride, not Width × 3, moves to the next row because LockBits rows can be
                    // padded to a multiple of four bytes.
                    ptr += data.Stride;
                }
            }
            bitmap.UnlockBits(data);
            data = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // The row data length is written as four bytes, lowest first. For example, 70000 gives
            // 112, 17, 1, 0 (112 + 17 × 256 + 1 × 65536).
            int length = imageBytes.Count;
            int lengthByte3 = length / (1024 * 1024 * 16);
            int lengthByte2 = (length - lengthByte3 * 1024 * 1024 * 16) / 65536;
            int lengthByte1 = (length - lengthByte3 * 16777216 - lengthByte2 * 65536) / 256;
            int lengthByte0 = length % 256;

            list.Add((byte)lengthByte0);
            list.Add((byte)lengthByte1);
            list.Add((byte)lengthByte2);
            list.Add((byte)lengthByte3);

            list.AddRange(imageBytes);
            #endregion

            //切纸
            list.AddRange(CustomCommandBytes.GoToNextGap);

            //初始化打印机
            list.AddRange(CustomCommandBytes.Initialize);

            return list.ToArray();
        }

        /// <summary>
        /// Sends packages in order. The first goes out at once, and each later one only after
        /// WaitForPrinterReady(false, 60 s) reports ready. The two-argument overload is called
        /// directly, so an override of the one-argument WaitForPrinterReady does not change this
        /// check. The first failing write or wait ends the loop, and no later package is sent.
        /// </summary>
        protected override PrinterError Send(List<byte[]> packages)
        {
            var firstTime = true;
            foreach (var package in packages)
            {
                if (firstTime || WaitForPrinterReady(false, 60 * 1000))
                {
                    firstTime = false;
                    var result = base.Send(package);
                    if (result != PrinterError.NoError)
                    {
                        return result;
                    }
                }
                else
                {
                    // A failed wait reports the error it found, or Offlined when LastError is
                    // null.
                    if (LastError != null)
                    {
                        return LastError.Value;
                    }
                    else
                    {
                        return PrinterError.Offlined;
                    }
                }
            }

            return PrinterError.NoError;
        }

        /// <summary>
        /// 获取状态的最大失败次数：5次
        /// </summary>
        /// <returns></returns>
        protected virtual int GetMaxTryGetStateCount()
        {
            return 5;
        }

        public override bool WaitForPrinterReady(int timeOut = 60000)
        {
            // By default an idle printer is not asked for its error state; P800 overrides this to
            // force that query.
            return WaitForPrinterReady(false, timeOut);
        }

        /// <summary>
        /// 打印机状态监控
        /// </summary>
        public virtual bool WaitForPrinterReady(bool forceCheckError = false, int timeOut = 60000)
        {
            // Polls until the printer is ready, has failed, or the time is up. It returns true
            // only when the state byte shows neither error nor busy and LastError ends as NoError.
            double timeCount = 0;
            var beginTime = DateTime.Now;

            // Cleared first so that an error from an earlier check cannot make an idle printer
            // look failed.
            LastError = PrinterError.NoError;
            while (timeCount < timeOut)
            {
                // Elapsed time is measured from beginTime at the start of each pass. A pass that
                // starts before the deadline still makes its queries.
                timeCount = (DateTime.Now - beginTime).TotalMilliseconds;

                //执行读取操作
                byte[] datas = UsbDevice.WriteAndRead(CustomCommandBytes.GetState, 2000);
                var tryCount = 0;
                var maxTryCount = 5;
                // Retries up to five times, 100 ms apart, while no reply has come. A reply that
                // IsOk matches is treated as no reply here, because it is not a state byte.
                while (datas == null && tryCount < maxTryCount)
                {
                    System.Threading.Thread.Sleep(100);
                    datas = UsbDevice.WriteAndRead(CustomCommandBytes.GetState, 2000);
                    if (IsOk(datas))
                        datas = null;
                    tryCount++;
                }

                // Resets the counter so the next loop gets its own five tries.
                if (tryCount == maxTryCount)
                {
                    tryCount = 0;
                }

                // For a multi-byte reply, waits up to five 100 ms steps and returns false as soon
                // as State becomes Offline. If State stays online, that reply then ends in the
                // Offlined branch below.
                while (datas != null && datas.Length > 1 && tryCount < maxTryCount)
                {
                    System.Threading.Thread.Sleep(100);

                    //是否取消打印
                    if (State == PrinterState.Offline)
                    {
                        return false;
                    }

                    tryCount++;
                }

                //判断当前系统是否空闲
                if (datas != null && datas.Length == 1)
                {
                    var isBusyData = new byte[] { datas[0] };
                    // BitArray indexes a byte from its lowest bit, so index 4 is 0x10 (the error
                    // flag) and index 5 is 0x20 (the busy flag).
                    var bitArray = new BitArray(isBusyData);
                    //有错误，则报错，准备退出
                    if (bitArray[4])
                    {
                        OnError();
                        // OnError can still clear the error, for example when no error bit is
                        // found and the ribbon check passes; the printer then counts as ready.
                        return LastError == PrinterError.NoError;
                    }

                    //系统状态是否忙碌
                    if (bitArray[5] == true)
                    {
                        // Busy: waits briefly, then polls again until the timeout.
                        Thread.Sleep(10);
                    }
                    else
                    {
                        // With forceCheckError, an idle printer is still asked for its error and
                        // ribbon state.
                        if (forceCheckError)
                        {
                            OnError();
                        }
                        return LastError == PrinterError.NoError;
                    }
                }
                else
                {
                    // No reply after the retries, or a reply longer than one byte, is treated as
                    // offline.
                    LastError = PrinterError.Offlined;
                    return false;
                }
            }

            LastError = PrinterError.Offlined;
            return false;
        }

        /// <summary>
        /// Matches the fixed two-byte reply 0x4F 0x4B. Callers that expect state or error data
        /// treat it as no reply.
        /// </summary>
        protected bool IsOk(byte[] data)
        {
            return data != null && data.Length == 2 && data[0] == 0x4f && data[1] == 0x4b;
        }

        /// <summary>
        /// Returns false only when the reply says the ribbon is out or unreadable, and sets
        /// LastError in that case. No reply counts as a ribbon being present. Each OK reply retries
        /// with maxCount reduced by one, so maxCount 3 allows three queries before OK is accepted
        /// as present.
        /// </summary>
        protected virtual bool CheckRibbon(int maxCount = 3)
        {
            // Clears pending bytes so that the reply read next belongs to this query.
            UsbDevice.ClearReadChannel();
            var datas = UsbDevice.WriteAndRead(CustomCommandBytes.GetRibbonInfo, 2000);
            if (datas != null && datas.Length > 0)//有返回，表明是带碳带打印机
            {
                //检查碳带是否丢失
                if (datas[0] == 0)
                {
                    // A lone zero byte falls through to true. When more bytes follow, any non-zero
                    // one means ribbon remains.
                    if (datas.Length > 1)
                    {
                        for (var i = 1; i < datas.Length; i++)
                        {
                            if (datas[i] > 0) return true;
                        }
                        LastError = PrinterError.OutOfCarbonRibbon;
                        return false;
                    }
                }
                else if (IsOk(datas))
                {
                    maxCount--;
                    if (maxCount > 0)
                    {
                        return CheckRibbon(maxCount);
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    LastError = PrinterError.RibbonException;
                    return false;
                }
            }

            return true;
        }

        protected virtual bool NeedCheckRibbon()
        {
            return true;
        }

        protected void OnError()
        {
            // Decides LastError after the state byte flagged an error. An extended code in a
            // second byte is used first, then the lowest set bit from index 2 up. Only when
            // neither is found is the ribbon checked, and only if NeedCheckRibbon allows it.
            var datas = UsbDevice.WriteAndRead(CustomCommandBytes.GetError, 2000);

            //收到error返回说忙时先等待再取状态
            int tryCount = 0;
            int maxCount = 5;
            // Retries up to five times, 300 ms apart, and treats an OK reply as none, since the
            // printer can answer busy at first.
            while (datas == null && tryCount < maxCount)
            {
                Thread.Sleep(300);
                datas = UsbDevice.WriteAndRead(CustomCommandBytes.GetError, 2000);
                if (IsOk(datas))
                    datas = null;
                tryCount++;
            }

            if (datas != null && datas.Length >= 1)
            {

                var isBusyData = new byte[] { datas[0] };
                var bitArray = new BitArray(isBusyData);

                //判断是否返回了扩展错误码
                if (datas.Length == 2)
                {
                    int error = datas[1];
                    // Codes are expected as multiples of 8; other values above 7 are reduced
                    // modulo 8. For example, 16 stays 16 and maps to 2016 (RibbonUnidentified), 11
                    // becomes 3 and maps to 2003 (MaterialNotFound), and 0 means no extended
                    // error.
                    if (error > 7 && error % 8 != 0)
                    {
                        error = error % 8; //部分打印机没有按正常协议反馈，需要转译一下(将正常的值×8)
                    }

                    error = 2000 + error;

                    if (error != 2000)
                    {
                        LastError = (PrinterError)error;
                        return;
                    }
                }

                //判断标签打印机的错误
                for (var i = 2; i < bitArray.Length; i++)
                {
                    if (bitArray[i] == true)
                    {
                        LastError = (PrinterError)i;
                        return;
                    }
                }
            }

            //不需要检查碳带
            if (!NeedCheckRibbon())
            {
                LastError = PrinterError.NoError;
                return;
            }

            //检查碳带
            if (CheckRibbon(3))
            {
                // Reached only when the ribbon check passes; if it fails, the LastError that
                // CheckRibbon set is kept.
                LastError = PrinterError.NoError;
            }
        }
    }
}
