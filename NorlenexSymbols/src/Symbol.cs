/*
 * Models a symbol embedded in label text and renders it as a bracketed marker string.
 */
namespace Norlenex.Symbols
{
    public enum SymbolType
    {
        BarCode,
        Emoji
    }

    /// <summary>
    /// 标签中的符号：类型与数据
    /// </summary>
    public class Symbol
    {
        /// <summary>
        /// 符号标记的开始字符串
        /// </summary>
        public const string SymbolStartSting = "[#";

        public SymbolType SymbolType { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// 符号的标记文本：开始字符串、符号类型（整数）、数据，以连字符连接，以 "]" 结尾；不使用 pageIndex。
        /// </summary>
        public virtual string GetText(int? pageIndex = null)
        {
            // Example: SymbolType.Emoji with Data "smile" gives "[#1-smile]"; a null Data leaves
            // the part after the hyphen empty.
            return string.Format("{0}{1}-{2}]", SymbolStartSting, (int)SymbolType, Data);
        }
    }
}
