/*
 * Configures a P800-derived printer named P900, whose behaviour P990 and P995CH inherit: it sets
 * resolution and zero margins, sends the half-cut depth as a signed byte, and answers per-material
 * queries for cut position, top and left image corrections and a one-byte material code. Readiness
 * waits go through the base overload with a flag set, and no ribbon check is requested.
 */
using TubeMarking.Models;
using Utils;

namespace Print.Printers
{
    public class P900 : P800
    {
        public P900(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            base.InitializeDefaultProperty();
            this.DefaultName = "P900";
            this.DefaultMarginLeft = 0;
            this.DefaultMarginTop = 0;
            this.DefaultMarginRight = 0;
            this.IconPath = "pack://application:,,,/Print;component/Images/P900.png";
            // DPI and PixelCountPerMM are set separately; conversions that use PixelCountPerMM
            // work with exactly 12 pixels per millimetre.
            this.DPI = 304.5;
            this.PixelCountPerMM = 12;
            this.MaxPrintWidth = 48;
        }
        /// <summary>
        /// Negative depths wrap to 256 plus the value (-1 becomes 255); the byte replaces the
        /// command's last byte, which is written with a reply awaited for up to 2000.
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
            this.UsbDevice.WriteAndRead(bytes, 2000);
        }

        #region 经过线切面席的调整参数
        /// <summary>
        /// RNR200100 gives 21, RNR200800 22 and RNR300600 20.4; every case that breaks, and any
        /// unlisted material, falls through to 21.4.
        /// </summary>
        protected override double GetCutRelativePosition(Material material)
        {
            switch (material)
            {
                case Material.RNR100600:
                case Material.RNR100900:
                case Material.RNR101200:
                    break;
                case Material.RNR200100:
                    return 21;
                case Material.RNR200200:
                    break;
                case Material.RNR200400:
                    break;
                case Material.RNR200600:
                    break;
                case Material.RNR200800:
                    return 22;
                case Material.RNR300200:
                    break;
                case Material.RNR300400:
                    break;
                case Material.RNR300600:
                    return 20.4;
                case Material.RNR300800:
                    break;
                case Material.RNR301000:
                    break;
                case Material.RNR400400:
                    break;
            }
            return 21.4;
        }

        /// <summary>
        /// Top corrections: -0.6 for the first four listed materials and RNR300600, -0.8 for
        /// RNR200200, 0.4 for RNR200400 and RNR200600, -0.2 for RNR300800, otherwise 0.
        /// </summary>
        protected override double GetImageTopFix(Material material)
        {
            double offset = 0;
            switch (material)
            {
                case Material.RNR100600:
                    offset = -0.6;
                    break;
                case Material.RNR100900:
                    offset = -0.6;
                    break;
                case Material.RNR101200:
                    offset = -0.6;
                    break;
                case Material.RNR200100:
                    offset = -0.6;
                    break;
                case Material.RNR200200:
                    offset = -0.8;
                    break;
                case Material.RNR200400:
                    offset = 0.4;
                    break;
                case Material.RNR200600:
                    offset = 0.4;
                    break;
                case Material.RNR200800:
                    break;
                case Material.RNR300200:
                    break;
                case Material.RNR300400:
                    break;
                case Material.RNR300600:
                    offset = -0.6;
                    break;
                case Material.RNR300800:
                    offset = -0.2;
                    break;
                case Material.RNR301000:
                    break;
                case Material.RNR400400:
                    break;

            }
            return offset;
        }

        /// <summary>
        /// Left corrections range from -1 for RNR300200 and RNR300400 to 1.4 for RNR300600; cases
        /// that only break, and unlisted materials, give 0.
        /// </summary>
        protected override double GetImageLeftFix(Material material)
        {
            double offset = 0;
            switch (material)
            {
                case Material.RNR100600:
                    offset = 0.4;
                    break;
                case Material.RNR100900:
                    offset = 0.8;
                    break;
                case Material.RNR101200:
                    offset = 0.8;
                    break;
                case Material.RNR200100:
                    break;
                case Material.RNR200200:
                    break;
                case Material.RNR200400:
                    break;
                case Material.RNR200600:
                    break;
                case Material.RNR200800:
                    offset = 0.4;
                    break;
                case Material.RNR300200:
                    offset = -1;
                    break;
                case Material.RNR300400:
                    offset = -1;
                    break;
                case Material.RNR300600:
                    offset = 1.4;
                    break;
                case Material.RNR300800:
                    offset = -0.8;
                    break;
                case Material.RNR301000:
                    break;
                case Material.RNR400400:
                    break;
            }
            return offset;
        }
        #endregion
        /// <summary>
        /// Maps materials in listed order to codes 0x00 to 0x0C; RNR300800 and RNR301000 share
        /// 0x0B, and unlisted materials get 0x00, the same code as RNR100600, so this never returns
        /// null.
        /// </summary>
        public override byte? GetMaterial(Material material)
        {
            switch (material)
            {
                case Material.RNR100600:
                    return 0x00;
                case Material.RNR100900:
                    return 0x01;
                case Material.RNR101200:
                    return 0x02;
                case Material.RNR200100:
                    return 0x03;
                case Material.RNR200200:
                    return 0x04;
                case Material.RNR200400:
                    return 0x05;
                case Material.RNR200600:
                    return 0x06;
                case Material.RNR200800:
                    return 0x07;
                case Material.RNR300200:
                    return 0x08;
                case Material.RNR300400:
                    return 0x09;
                case Material.RNR300600:
                    return 0x0A;
                case Material.RNR300800:
                case Material.RNR301000:
                    return 0x0B;
                case Material.RNR400400:
                    return 0x0C;
                default:
                    return 0x00;
            }
        }

        

        /// <summary>
        /// 等待打印机准备好
        /// </summary>
        /// <returns></returns>
        public override bool WaitForPrinterReady(int timeOut = 60000)
        {
            // Passes true and the timeout to the two-argument base overload; the timeout defaults
            // to 60000.
            return WaitForPrinterReady(true, timeOut);
        }

        /// <summary>
        /// Reports that no ribbon check is needed, for P900 and any subclass that keeps this
        /// override.
        /// </summary>
        protected override bool NeedCheckRibbon()
        {
            return false;
        }
    }
}
