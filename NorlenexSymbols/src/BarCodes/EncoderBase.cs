/*
 * Defines the common shape of the one-row barcode encoders: each subclass turns Text into a
 * BitMatrix one module high. A subclass either builds a module array and passes it through
 * ToBitMatrix, or delegates to a ZXing.Net writer through the protected Encode overload. Validity
 * is not stored; IsValid and GetLength re-run Encode and treat any exception as invalid text.
 */
using System;
using System.Collections.Generic;
using ZXing;
using ZXing.Common;

namespace Norlenex.BarCodes
{
    /// <summary>
    /// 条码编码器：Text 编码成一行模块（每列一个模块，条为 true）。
    /// </summary>
    public abstract class EncoderBase
    {
        public string Text { get; set; }

        /// <summary>
        /// Text 不合码制规则时抛出异常
        /// </summary>
        public abstract BitMatrix Encode();

        /// <summary>
        /// 模块宽度；无效时为 0
        /// </summary>
        public virtual int GetLength()
        {
            // Valid text is encoded twice, once inside IsValid and once here; invalid text yields
            // 0 instead of throwing.
            return IsValid() ? Encode().Width : 0;
        }

        /// <summary>
        /// Text 是否合码制规则（字符集、长度、校验位）
        /// </summary>
        public virtual bool IsValid()
        {
            try
            {
                Encode();
                return true;
            }
            catch (Exception)
            {
                // Any exception counts as invalid, including NotSupportedException for an
                // unhandled symbology, not only rule violations in Text.
                return false;
            }
        }

        protected static BitMatrix ToBitMatrix(bool[] modules)
        {
            var matrix = new BitMatrix(modules.Length, 1);
            for (int x = 0; x < modules.Length; x++)
            {
                // Row 0 is the only row and true cells are bars. Example: {true,false,true} gives
                // a 3x1 matrix with bars at columns 0 and 2.
                matrix[x, 0] = modules[x];
            }
            return matrix;
        }

        /// <summary>
        /// 交给 ZXing.Net 的写入器：不留空白区，一列一个模块
        /// </summary>
        protected BitMatrix Encode(Writer writer, BarcodeFormat format, IDictionary<EncodeHintType, object> hints = null)
        {
            hints = hints ?? new Dictionary<EncodeHintType, object>();
            // The caller's dictionary is changed in place. With margin 0 and a requested width of
            // 0, the writer returns the bare symbol width.
            hints[EncodeHintType.MARGIN] = 0;
            return writer.encode(Text, format, 0, 1, hints);
        }
    }
}
