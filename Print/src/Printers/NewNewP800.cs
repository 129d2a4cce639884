/*
 * Drives a P800 variant that builds its own raster job: GetPrintData turns one image into a
 * label-parameter header, a four-byte length and one print-line command per pixel row. A task
 * begins by sending density, half-cut mode, half-cut depth and material and resetting the row
 * counter and half-cut queue; rows then advance PrintRowIndex, and the task ends with a full-cut
 * positioning command. Image corrections are 0 for every material, and MaxTubeV reuses all of this
 * under another name and icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TubeMarking.Models;
using Utils;
using System.Drawing;

namespace Print.Printers
{
    /// <summary>
    /// 升级固件后的机器
    /// </summary>
    public class NewNewP800 : P800
    {
        public NewNewP800(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.DefaultMargin = 2;
        }
        /// <summary>
        /// Same signed-byte encoding as the other variants (-3 becomes 253), but here the command
        /// is only written, with a 10000 timeout, and no reply is read.
        /// </summary>
        protected override void SetHalfCutDepth(int halfCutDepth)
        {
            byte depth;
            if (halfCutDepth < 0)
            {
                depth = (byte)(256 + halfCutDepth);
            }
            else
            {
                depth = (byte)halfCutDepth;
            }
            var bytes = CustomCommandBytes.SetHalfCutDepth;
            bytes[bytes.Length - 1] = depth;
            this.UsbDevice.Write(bytes, 10000);
        }

        protected override double GetImageTopFix(Material material)
        {
            double offset = 0;
            return offset;
        }

        protected override double GetImageLeftFix(Material material)
        {
            double offset = 0;
            return offset;
        }

        /// <summary>
        /// Settings go out as density, half-cut mode, half-cut depth, then material. The row
        /// counter restarts at 0 and a fresh empty HalfCutPositions queue replaces any earlier one;
        /// the method always returns true.
        /// </summary>
        protected override bool OnPrintTaskBegin(PrintTask printTask)
        {
            this.SetPrintDensity(printTask.PrintItem.Density);
            this.SetHalfCutMode(printTask.PrintItem.HalfCutMode);
            this.SetHalfCutDepth(printTask.PrintItem.HalfCutDepth);
            //半切材料调整
            this.SetMatarial(printTask.PrintItem.Material);
            printTask.PrintRowIndex = 0;
            this.CurrentPrintTask.HalfCutPositions = new Queue<int>();
            
            return true;
        }

        /// <summary>
        /// After the task, sends GoToFullCutPosition and waits up to 2000 for the reply.
        /// </summary>
        protected override void OnPrintTaskEnd(PrintTask printTask)
        {
            LogUtil.Debug("PrintTaskEnd");
            
            var list = new List<byte>();
            list.AddRange(CustomCommandBytes.GoToFullCutPosition);
            this.UsbDevice.WriteAndRead(list.ToArray(), 2000);
        }

        public override unsafe byte[] GetPrintData(PrintItem printItem)
        {
            var actualPrintItem = GetActualPrintItem(printItem);

            System.Drawing.Bitmap oImage = actualPrintItem.Image;

            double pixelCountPerMM = this.PixelCountPerMM;
            //需要的字节数
            int nByte = (int)Math.Ceiling(printItem.Image.Width / 8d);

            List<byte> printData = new List<byte>();
            byte end1 = 0x01;
            byte end2 = 0x01;
            //计算当前页
            int tmpTotalPageCount = this.TotalPageCount;
            int tmpCurrentPageIndex = this.CurrentPageIndex;
            int tmpTotalPageCount2 = tmpTotalPageCount;
            int tmpCurrentPageIndex2 = tmpCurrentPageIndex;
            // The header has one byte each for page total and page number, so jobs over 255 pages
            // are counted in batches of 255. With 600 pages, pages 0 to 509 report a total of 255
            // and the rest report 90; page 520 is sent as 520 % 255 + 1 = 11.
            if (tmpTotalPageCount > 255)
            {
                if (tmpCurrentPageIndex < (tmpTotalPageCount - (tmpTotalPageCount % 255)))
                {
                    //应打印的总页数大于255，且当前页数小于255的整数倍
                    tmpTotalPageCount2 = 255;

                }
                else
                {
                    //应打印的总页数大于255，且当前页数大于255的整数倍
                    tmpTotalPageCount2 = (tmpTotalPageCount % 255);
                }
                tmpCurrentPageIndex2 = (tmpCurrentPageIndex % 255);
            }
            tmpCurrentPageIndex++;
            end1 = (byte)tmpTotalPageCount2;
            end2 = (byte)(tmpCurrentPageIndex2 + 1);

            #region 添加前景色还是背景色的发送数据
            byte invert = 0x00;
            #endregion
            #region 添加图片的高度数据
            int height = oImage.Height;

            // Height goes out as two bytes, low first: 600 rows give 88 then 2, since 2 × 256 + 88
            // = 600.
            int heightTimes = height / 256;
            int heightResidue = height % 256;

            var offset = 0;

            int offsetTimes = offset / 256;
            int offsetResidue = offset % 256;

            // Whole millimetres rounded up from the caller's image width: 560 pixels at about
            // 11.811 per millimetre is 47.4, sent as 48.
            int widthInMM = (int)Math.Ceiling(printItem.Image.Width / pixelCountPerMM);
            #endregion

            // Header bytes after the command: height low and high, offset low and high (both 0),
            // width in millimetres, invert flag 0, page total, page number.
            printData.AddRange(CustomCommandBytes.SetLabelParameters);
            printData.Add((byte)heightResidue);
            printData.Add((byte)heightTimes);
            printData.Add((byte)offsetResidue);
            printData.Add((byte)offsetTimes);
            printData.Add((byte)widthInMM);
            printData.Add(invert);
            printData.Add(end1);
            printData.Add(end2);

            var bytes = new List<byte>();
            var weight = new int[8] { 128, 64, 32, 16, 8, 4, 2, 1 };
            var imageData = oImage.LockBits(new Rectangle(0, 0, oImage.Width, oImage.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // InsertLine adds to the row buffer before the image rows only for an item at the
            // start, and after them for every item.
            if (printItem.IsAtTheStart)
            {
                InsertLine(printItem, actualPrintItem, bytes, weight);
            }

            byte* pixel = (byte*)imageData.Scan0;
            //主循环，图片的每一行
            for (int i = 0; i < oImage.Height; i++)
            {
                // Each row is a PrintLine command, the count nByte, then nByte packed pixel bytes,
                // leftmost pixel in the top bit.
                bytes.AddRange(CustomCommandBytes.PrintLine);
                bytes.Add((byte)nByte);
                // index restarts at the row's first pixel and steps 3 bytes per pixel; widthIndex
                // stops at the image width, so unused bits of the last byte stay 0.
                var index = 0;
                var widthIndex = 0;
                for (int j = 0; j < nByte; j++)
                {
                    int horizonPixel = 0;
                    for (int k = 0; k < 8 && widthIndex < oImage.Width; k++)
                    {
                        widthIndex++;
                        var r = pixel[index];
                        var g = pixel[index + 1];
                        var b = pixel[index + 2];
                        // A pixel prints when any channel is below 150; all three are tested
                        // alike, so channel order does not matter. Dark pixels at positions 0 and
                        // 3 of a group give 128 + 8 = 136.
                        if (r < 150 || g < 150 || b < 150)
                        {
                            int value = weight[k];
                            horizonPixel += value;
                        }
                        index += 3;
                    }
                    bytes.Add((byte)horizonPixel);
                }
                // Rows advance by Stride, not width × 3, because bitmap rows are padded to a
                // multiple of 4 bytes.
                pixel += imageData.Stride;
                this.CurrentPrintTask.PrintRowIndex++;
            }

            InsertLine(printItem, actualPrintItem, bytes, weight);
            oImage.UnlockBits(imageData);
            imageData = null;
            // A translated copy is this call's own; the caller's image stays.
            if (actualPrintItem != printItem)
            {
                oImage.Dispose();
            }
            // Forces a full collection, runs pending finalizers, then collects again so objects
            // released by those finalizers are reclaimed too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            // The row-data length goes out as four bytes, least significant first: 70000 bytes
            // give 112, 17, 1, 0 (65536 + 17 × 256 + 112).
            int count = bytes.Count;
            int bytesOfData3 = count / (256 * 256 * 256);
            int bytesOfData2 = (count - (bytesOfData3 * 256 * 256 * 256)) / (256 * 256);
            int bytesOfData1 = (count - (bytesOfData3 * 256 * 256 * 256) - (bytesOfData2 * 256 * 256)) / 256;
            int bytesOfData0 = (count % 256);
            printData.Add((byte)bytesOfData0);
            printData.Add((byte)bytesOfData1);
            printData.Add((byte)bytesOfData2);
            printData.Add((byte)bytesOfData3);
            printData.AddRange(bytes);
            return printData.ToArray();
        }

    }

    public class MaxTubeV : NewNewP800
    {
        public MaxTubeV(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.DefaultName = "MaxTube V";
            this.IconPath = "pack://application:,,,/Print;component/Images/MaxTubeV.png";
        }
    }


}
