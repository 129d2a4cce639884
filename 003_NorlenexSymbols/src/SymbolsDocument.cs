using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;



namespace Norlenex.Symbols
{
	public class SymbolsDocument: FlowDocument
	{
		public SymbolsDocument() : base()
		{

		}

        public void AddText(string text)
        {
        }

        public void RfreshSymbolsLayout()
        {
            foreach (Block block in Blocks)
            {
                // Casts each block to Paragraph, so any other block type in Blocks throws
                // InvalidCastException here.
                foreach (Inline inline in ((Paragraph)block).Inlines)
                {
                    var InlineUI = new InlineUIContainer();
                }
            }
        }
    }
}
