/*
 * Builds Standard 2 of 5 by hand. The digits become a string of bar widths framed by start and
 * stop patterns, and that string is expanded into modules with one narrow space after every bar
 * but the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZXing.Common;

namespace Norlenex.BarCodes.Encoders
{
    /// <summary>
    /// 标准 2/5 码（工业 2/5）：只有条承载信息，每个数字 5 条中 2 条宽，条间为窄空；宽窄比 3:1。
    /// </summary>
    public class Code25Encoder : EncoderBase
    {
        private const int Narrow = 1;
        private const int Wide = 3;

        // 0-9 的 5 条宽窄（权重 1、2、4、7 与校验条）
        private static readonly string[] Digits =
        {
            "NNWWN", "WNNNW", "NWNNW", "WWNNN", "NNWNW", "WNWNN", "NWWNN", "NNNWW", "WNNWN", "NWNWN"
        };

        private const string Start = "WWN";
        private const string Stop = "WNW";

        public override BitMatrix Encode()
        {
            // Null, empty or any non-digit text throws, which IsValid reports as false.
            if (string.IsNullOrEmpty(Text) || !Text.All(c => c >= '0' && c <= '9'))
            {
                throw new ArgumentException("Standard 2 of 5 encodes digits only: " + Text);
            }
            var modules = new List<bool>();
            // Example: Text "1" gives "WWN"+"WNNNW"+"WNW", which is 11 bars of 23 modules plus 10
            // spaces, a total width of 33.
            string bars = Start + string.Concat(Text.Select(c => Digits[c - '0'])) + Stop;
            for (int i = 0; i < bars.Length; i++)
            {
                // 最后一条之后没有空
                modules.AddRange(Enumerable.Repeat(true, bars[i] == 'W' ? Wide : Narrow));
                if (i < bars.Length - 1)
                {
                    modules.Add(false);
                }
            }
            return ToBitMatrix(modules.ToArray());
        }
    }
}
