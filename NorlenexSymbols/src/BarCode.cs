/*
 * Bar code symbol whose text form packs its symbol type, code system, text position and data.
 */
using Norlenex.BarCodes;

namespace Norlenex.Symbols
{
    public class BarCode : Symbol
    {

        public BarCode()
        {
            SymbolType = SymbolType.BarCode;
        }

        public BarCodeSystem CodeSystem { get; set; }
        public TextPosition TextPosition { get; set; }

        public override string GetText(int? pageIndex = null)
        {
            // Enums are written as integer values, and pageIndex does not affect the result.
            return (string.Format("{0}{1}-{2}-{3}-{4}]", SymbolStartSting, (int)SymbolType, (int)CodeSystem, (int)TextPosition, Data));

        }
    }
}
