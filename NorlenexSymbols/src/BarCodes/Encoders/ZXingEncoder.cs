/*
 * Maps six BarCodeSystem values onto ZXing.Net writers, choosing the EAN or UPC variant from the
 * Text length. Any other value throws NotSupportedException, which IsValid reports as invalid
 * text.
 */
using System;
using System.Collections.Generic;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace Norlenex.BarCodes.Encoders
{
    /// <summary>
    /// 由 ZXing.Net 编码的码制
    /// </summary>
    public class ZXingEncoder : EncoderBase
    {
        public BarCodeSystem CodeSystem { get; set; }

        public override BitMatrix Encode()
        {
            // Null Text counts as length 0, so it selects EAN-8 in both length-based cases.
            int length = Text == null ? 0 : Text.Length;
            switch (CodeSystem)
            {
                case BarCodeSystem.Codabar:
                    return Encode(new CodaBarWriter(), BarcodeFormat.CODABAR);
                case BarCodeSystem.Code39:
                    return Encode(new Code39Writer(), BarcodeFormat.CODE_39);
                case BarCodeSystem.Code25i:
                    return Encode(new ITFWriter(), BarcodeFormat.ITF);
                case BarCodeSystem.EAN:
                    // 7、8 位为 EAN-8，其余为 EAN-13
                    return length <= 8 ? Encode(new EAN8Writer(), BarcodeFormat.EAN_8) : Encode(new EAN13Writer(), BarcodeFormat.EAN_13);
                case BarCodeSystem.EAN128:
                    // The GS1_FORMAT hint asks the Code 128 writer for GS1-128 output, which is
                    // the only difference from plain Code 128 here.
                    return Encode(new Code128Writer(), BarcodeFormat.CODE_128, new Dictionary<EncodeHintType, object> { { EncodeHintType.GS1_FORMAT, true } });
                // Example: 12 digits select UPC-A and 13 select EAN-13; 9 or 10 digits also go to
                // the UPC-A writer.
                case BarCodeSystem.UPCEAN:
                    // 7、8 位为 EAN-8，11、12 位为 UPC-A，其余为 EAN-13
                    return length <= 8 ? Encode(new EAN8Writer(), BarcodeFormat.EAN_8)
                        : length <= 12 ? Encode(new UPCAWriter(), BarcodeFormat.UPC_A) : Encode(new EAN13Writer(), BarcodeFormat.EAN_13);
                default:
                    throw new NotSupportedException(CodeSystem.ToString());
            }
        }
    }
}
