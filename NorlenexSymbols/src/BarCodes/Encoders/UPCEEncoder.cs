/*
 * Encodes UPC-E by passing Text to the ZXing.Net UPC-E writer with no quiet zone.
 */
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace Norlenex.BarCodes.Encoders
{
    /// <summary>
    /// UPC-E（校验位缺省时补上，给出时须正确）
    /// </summary>
    public class UPCEEncoder : EncoderBase
    {
        public override BitMatrix Encode()
        {
            return Encode(new UPCEWriter(), BarcodeFormat.UPC_E);
        }
    }
}
