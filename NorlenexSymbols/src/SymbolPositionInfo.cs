/*
 * Pairs a symbol with its placement point and its width and height.
 */
using System.Windows;

namespace Norlenex.Symbols
{
    public class SymbolPositionInfo
    {
        public Symbol Symbol { get; set; }
        public Point Position { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
