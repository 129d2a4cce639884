/*
 * Extends FlowDocument with two helpers: one appends plain text as a Run to the document's last
 * Paragraph, creating that paragraph when needed, and the other walks the inlines of every block.
 */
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
            // 加到最后一个段落；没有段落时新建一个
            var paragraph = Blocks.LastBlock as Paragraph;
            // The as-cast also yields null when the last block exists but is not a Paragraph, so
            // text then goes into a new paragraph after it.
            if (paragraph == null)
            {
                paragraph = new Paragraph();
                Blocks.Add(paragraph);
            }
            // Repeated calls add separate Runs to one paragraph, with no line break between them.
            paragraph.Inlines.Add(new Run(text));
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
