/*
 * Encodes Code 128 through ZXing.Net, optionally pinning the writer to one code set.
 */
using System.Collections.Generic;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace Norlenex.BarCodes.Encoders
{
    public enum Code128CharSet
    {
        A,
        B,
        C
    }

    public class Code128Encoder : EncoderBase
    {
        /// <summary>
        /// 强制使用的字符集；未设置时自动选择
        /// </summary>
        public Code128CharSet? CharSet { get; set; }

        public override BitMatrix Encode()
        {
            var hints = new Dictionary<EncodeHintType, object>();
            if (CharSet.HasValue)
            {
                // The enum name "A", "B" or "C" becomes the hint value; with no CharSet the hint
                // is absent and the writer picks code sets itself.
                hints[EncodeHintType.FORCE_CODE_SET] = CharSet.Value.ToString();
            }
            return Encode(new Code128Writer(), BarcodeFormat.CODE_128, hints);
        }
    }
}
