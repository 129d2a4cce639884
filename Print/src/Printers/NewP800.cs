/*
 * Adjusts a P800 variant with a default margin of 2, a half-cut depth sent as a signed byte
 * through a command that awaits a reply, and per-material top and left image corrections. Each
 * correction switch returns 0 for cases that only break and for materials it does not list.
 */
using TubeMarking.Models;

namespace Print.Printers
{
    public class NewP800 : P800
    {
        public NewP800(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            // Base defaults come first so the margin of 2 is the value that remains.
            base.InitializeDefaultProperty();
            this.DefaultMargin = 2;
        }
        /// <summary>
        /// Negative depths become 256 plus the value, so -2 becomes 254 (0xFE); the byte replaces
        /// the command's last byte before it is written and a reply read within 2000.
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
        /// <summary>
        /// Top corrections here are zero or negative, from -4.6 for RNR200100 up to -0.6 for
        /// RNR300600.
        /// </summary>
        protected override double GetImageTopFix(Material material)
        {
            double offset = 0;
            switch (material)
            {
                case Material.RNR100600:
                    offset = -2.4;
                    break;
                case Material.RNR100900:
                    offset = -1.4;
                    break;
                case Material.RNR101200:
                    offset = -1.4;
                    break;
                case Material.RNR200100:
                    offset = -4.6;
                    break;
                case Material.RNR200200:
                    break;
                case Material.RNR200400:
                    offset = -2;
                    break;
                case Material.RNR200600:
                    offset = -1.4;
                    break;
                case Material.RNR200800:
                    break;
                case Material.RNR300200:
                    offset = -1.4;
                    break;
                case Material.RNR300400:
                    offset = -1;
                    break;
                case Material.RNR300600:
                    offset = -0.6;
                    break;
                case Material.RNR300800:
                    break;
                case Material.RNR301000:
                    break;
                case Material.RNR400400:
                    break;

            }
            return offset;
        }

        /// <summary>
        /// Left corrections go both ways: 0.6, 0.4 and 0.2 for RNR100600, RNR100900 and RNR101200,
        /// -0.6 for RNR200600 and 0.2 for RNR300600; all others stay 0.
        /// </summary>
        protected override double GetImageLeftFix(Material material)
        {
            double offset = 0;
            switch (material)
            {
                case Material.RNR100600:
                    offset = 0.6;
                    break;
                case Material.RNR100900:
                    offset = 0.4;
                    break;
                case Material.RNR101200:
                    offset = 0.2;
                    break;
                case Material.RNR200100:
                    break;
                case Material.RNR200200:
                    break;
                case Material.RNR200400:
                    break;
                case Material.RNR200600:
                    offset = -0.6;
                    break;
                case Material.RNR200800:
                    break;
                case Material.RNR300200:
                    break;
                case Material.RNR300400:
                    break;
                case Material.RNR300600:
                    offset = 0.2;
                    break;
                case Material.RNR300800:
                    break;
                case Material.RNR301000:
                    break;
                case Material.RNR400400:
                    break;
            }
            return offset;
        }


    }
}
