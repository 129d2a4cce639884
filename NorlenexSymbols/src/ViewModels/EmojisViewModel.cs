/*
 * Loads the emoji list once from an embedded text resource and keeps it in a static list shared by
 * every caller. Nothing happens per instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Utils;

namespace Norlenex.Symbols.ViewModels
{
    public class EmojisViewModel
    {
        public EmojisViewModel()
        {

        }

        private static List<Symbol> _emojis = null;
        /// <summary>
        /// The first read parses the resource, and later reads return the same list object, so any
        /// change made to it is seen by every reader.
        /// </summary>
        public static List<Symbol> Emojis
        {
            get
            {
                if (_emojis ==null)
                {
                    _emojis = GetEmojisFromResourceFile();
                }
                return _emojis;
            }
        }

        private static List<Symbol> GetEmojisFromResourceFile()
        {
            var asm = typeof(EmojisViewModel).Assembly;
            var stream = asm.GetManifestResourceStream("Norlenex.Symbols.Emojis.txt");
            // Disposing the reader closes the resource stream too, also when reading throws.
            using var reader = new StreamReader(stream);
            var emojis = new List<Symbol>();
            var line = reader.ReadLine();
            while (line != null)
            {
                line = line.Trim();
                // Spaces are stripped before splitting, so no item keeps a space inside it.
                line = line.Replace(" ", "");
                var items = StringUtil.Split(line);
                foreach(var item in items)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        // Length counts UTF-16 code units, so single-unit items are dropped, while
                        // emoji stored as a surrogate pair or a longer sequence are kept.
                        if (item.Length > 1)
                        {
                            var emoji = new Symbol {SymbolType = SymbolType.Emoji, Data = item};
                            emojis.Add(emoji);
                        }
                    }
                }
                    
                line = reader.ReadLine();
            }

            return emojis;
        }
    }
}
