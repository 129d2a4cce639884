/*
 * Configures a P800 variant with a default margin of 2, a half-cut depth sent as one signed byte
 * through a command that awaits a reply, and top and left image corrections looked up per
 * material. Each correction switch returns 0 for cases that only break and for any material it
 * does not list.
 */
using TubeMarking.Models;

namespace Print.Printers
{
    /// <summary>
    /// 固件升级后的半切打印机
    /// </summary>
    public class HalfNewP800 : P800
    {
        public HalfNewP800(string vpath) : base(vpath) { }
        protected override void InitializeDefaultProperty()
        {
            // Base defaults are set first so that the margin of 2 below replaces the inherited
            // value and is not overwritten by it.
            base.InitializeDefaultProperty();
            this.DefaultMargin = 2;
        }
        
        /// <summary>
        /// Negative depths become 256 plus the value, as in a two's-complement signed byte, so -3
        /// becomes 253 (0xFD) and 5 stays 5. The byte replaces the last byte of the SetHalfCutDepth
        /// command, which is then written with a reply awaited for up to 2000.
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
        /// Top correction per material: for example RNR200100 gives -2.6, RNR200400 -1.2 and
        /// RNR200600 -0.6, while cases that only break keep the initial 0.
        /// </summary>
        protected override double GetImageTopFix(Material material)
        {
            double offset = 0;
            switch (material)
            {
                case Material.RNR100600:
                    offset = -2;
                    break;
                case Material.RNR100900:
                    offset = -2;
                    break;
                case Material.RNR101200:
                    offset = -2;
                    break;
                case Material.RNR200100:
                    offset = -2.6;
                    break;
                case Material.RNR200200:
                    break;
                case Material.RNR200400:
                    offset = -1.2;
                    break;
                case Material.RNR200600:
                    offset = -0.6;
                    break;
                case Material.RNR200800:
                    break;
                case Material.RNR300200:
                    offset = -2;
                    break;
                case Material.RNR300400:
                    offset = 0;
                    break;
                case Material.RNR300600:
                    offset = 0;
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
        /// Only RNR100600 and RNR101200 get a left correction (0.6); every other listed case breaks
        /// with 0, as does any unlisted material.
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
                    break;
                case Material.RNR101200:
                    offset = 0.6;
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
                    break;
                case Material.RNR300200:
                    break;
                case Material.RNR300400:
                    break;
                case Material.RNR300600:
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
