/*
 * Encodes EAN-13 by passing Text to the ZXing.Net EAN-13 writer with no quiet zone.
 */
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace Norlenex.BarCodes.Encoders
{
    /// <summary>
    /// EAN-13（校验位缺省时补上，给出时须正确）
    /// </summary>
    public class EAN13Encoder : EncoderBase
    {
        public override BitMatrix Encode()
        {
            return Encode(new EAN13Writer(), BarcodeFormat.EAN_13);
        }
    }
}
