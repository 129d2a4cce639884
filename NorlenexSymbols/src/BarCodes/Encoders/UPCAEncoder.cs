/*
 * Encodes UPC-A by passing Text to the ZXing.Net UPC-A writer with no quiet zone.
 */
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace Norlenex.BarCodes.Encoders
{
    /// <summary>
    /// UPC-A（校验位缺省时补上，给出时须正确）
    /// </summary>
    public class UPCAEncoder : EncoderBase
    {
        public override BitMatrix Encode()
        {
            return Encode(new UPCAWriter(), BarcodeFormat.UPC_A);
        }
    }
}
