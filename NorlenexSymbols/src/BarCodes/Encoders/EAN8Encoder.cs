/*
 * Encodes EAN-8 by passing Text to the ZXing.Net EAN-8 writer with no quiet zone.
 */
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace Norlenex.BarCodes.Encoders
{
    /// <summary>
    /// EAN-8（校验位缺省时补上，给出时须正确）
    /// </summary>
    public class EAN8Encoder : EncoderBase
    {
        public override BitMatrix Encode()
        {
            return Encode(new EAN8Writer(), BarcodeFormat.EAN_8);
        }
    }
}
