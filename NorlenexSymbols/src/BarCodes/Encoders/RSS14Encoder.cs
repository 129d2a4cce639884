/*
 * Encodes GS1 DataBar Omnidirectional without a library writer. Encode checks the digits and
 * splits the first 13 into four character values. GetWidths and Combins turn each value into eight
 * element widths using the group tables. A checksum over those widths picks the two finder
 * patterns, and 46 alternating elements are expanded into one row. CheckDigit only verifies a
 * supplied fourteenth digit.
 */
using System;
using System.Linq;
using ZXing.Common;

namespace Norlenex.BarCodes.Encoders
{
    /// <summary>
    /// GS1 DataBar 全向码（RSS-14）：13 位 GTIN（不含校验位），或含正确校验位的 14 位；按 ISO/IEC 24724 的规则编码，共 96 模块。
    /// </summary>
    public class RSS14Encoder : EncoderBase
    {
        // 外侧字符（16 模块）组 0-4 与内侧字符（15 模块）组 5-8 的参数
        private static readonly int[] GroupSum = { 0, 161, 961, 2015, 2715, 0, 336, 1036, 1516 };
        /// <summary>
        /// These arrays are indexed by group, entries 0-4 for outer characters and 5-8 for inner
        /// ones, and must stay aligned with GroupSum.
        /// </summary>
        private static readonly int[] Combinations = { 1, 10, 34, 70, 126, 4, 20, 48, 81 };
        private static readonly int[] OddModules = { 12, 10, 8, 6, 4, 5, 7, 9, 11 };
        private static readonly int[] EvenModules = { 4, 6, 8, 10, 12, 10, 8, 6, 4 };
        private static readonly int[] WidestOdd = { 8, 6, 4, 3, 1, 2, 4, 6, 8 };
        private static readonly int[] WidestEven = { 1, 3, 5, 6, 8, 7, 5, 3, 1 };

        /// <summary>
        /// Each row sums to 15 modules; the left finder reads its row forwards and the right finder
        /// backwards.
        /// </summary>
        private static readonly int[,] FinderPatterns =
        {
            { 3, 8, 2, 1, 1 }, { 3, 5, 5, 1, 1 }, { 3, 3, 7, 1, 1 },
            { 3, 1, 9, 1, 1 }, { 2, 7, 4, 1, 1 }, { 2, 5, 6, 1, 1 },
            { 2, 3, 8, 1, 1 }, { 1, 5, 7, 1, 1 }, { 1, 3, 9, 1, 1 }
        };

        public override BitMatrix Encode()
        {
            if (Text == null || (Text.Length != 13 && Text.Length != 14) || !Text.All(c => c >= '0' && c <= '9'))
            {
                throw new ArgumentException("A GTIN of 13 digits, or 14 with its check digit: " + Text);
            }
            // Example: for "0000000000001" CheckDigit returns 7, so the 14-digit form must be
            // "00000000000017".
            if (Text.Length == 14 && Text[13] - '0' != CheckDigit(Text.Substring(0, 13)))
            {
                throw new ArgumentException("Wrong check digit: " + Text);
            }

            long value = long.Parse(Text.Substring(0, 13));
            // Example: value 1 gives left 0 and right 1, so the characters are {0, 0, 0, 1}.
            long left = value / 4537077, right = value % 4537077;
            int[] characters = { (int)(left / 1597), (int)(left % 1597), (int)(right / 1597), (int)(right % 1597) };

            // 每个数据字符 8 个元素：奇元素在偶数位置
            var widths = new int[4, 8];
            for (int i = 0; i < 4; i++)
            {
                bool outside = i % 2 == 0;
                // The group is the highest one whose GroupSum does not exceed the value. Example:
                // inner value 1 lands in group 5, because GroupSum[6] is 336.
                int group = outside ? Enumerable.Range(0, 5).Last(g => characters[i] >= GroupSum[g])
                    : Enumerable.Range(5, 4).Last(g => characters[i] >= GroupSum[g]);
                int v = characters[i] - GroupSum[group];
                // Outer characters take the odd value from the quotient, inner ones from the
                // remainder. Example: inner value 1 in group 5 (4 combinations) gives odd 1 and
                // even 0.
                int oddValue = outside ? v / Combinations[group] : v % Combinations[group];
                int evenValue = outside ? v % Combinations[group] : v / Combinations[group];
                int[] odd = GetWidths(oddValue, OddModules[group], 4, WidestOdd[group], outside);
                int[] even = GetWidths(evenValue, EvenModules[group], 4, WidestEven[group], !outside);
                for (int j = 0; j < 4; j++)
                {
                    widths[i, j * 2] = odd[j];
                    widths[i, j * 2 + 1] = even[j];
                }
            }

            // 校验：各元素宽度乘以 3 的幂（模 79）之和，模 79
            int checksum = 0, weight = 1;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    checksum += weight * widths[i, j];
                    // Weights run 1, 3, 9, 27, 2, 6, ... modulo 79 across all 32 widths in
                    // character order.
                    weight = weight * 3 % 79;
                }
            }
            checksum %= 79;
            // Skipping 8 and 72 maps remainders 0-78 onto 0-80, so both the quotient and the
            // remainder by 9 stay within nine finder rows. Example: 71 becomes 73, giving finders
            // 8 and 1.
            if (checksum >= 8) checksum++;
            if (checksum >= 72) checksum++;
            int leftFinder = checksum / 9, rightFinder = checksum % 9;

            // 左保护、字符1、左寻像、字符2（反向）、字符4、右寻像（反向）、字符3（反向）、右保护；首元素为空
            var elements = new int[46];
            // Index ranges: 2-9 char 1, 10-14 left finder, 15-22 char 2, 23-30 char 4, 31-35 right
            // finder, 36-43 char 3. That gives 2+16+15+15+15+15+16+2 = 96 modules.
            elements[0] = elements[1] = elements[44] = elements[45] = 1;
            for (int j = 0; j < 8; j++)
            {
                elements[j + 2] = widths[0, j];
                elements[j + 15] = widths[1, 7 - j];
                elements[j + 23] = widths[3, j];
                elements[j + 36] = widths[2, 7 - j];
            }
            for (int j = 0; j < 5; j++)
            {
                elements[j + 10] = FinderPatterns[leftFinder, j];
                elements[j + 31] = FinderPatterns[rightFinder, 4 - j];
            }

            var matrix = new BitMatrix(elements.Sum(), 1);
            int x = 0;
            for (int e = 0; e < elements.Length; e++)
            {
                for (int k = 0; k < elements[e]; k++, x++)
                {
                    // Even element indices are spaces and odd ones bars.
                    matrix[x, 0] = e % 2 == 1;
                }
            }
            return matrix;
        }

        /// <summary>
        /// GS1 校验位：从右起奇数位乘 3
        /// </summary>
        private static int CheckDigit(string digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                // The rightmost digit is weighted 3, then 1, alternating; the outer % 10 turns a
                // sum ending in 0 into check digit 0.
                sum += (digits[digits.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
            }
            return (10 - sum % 10) % 10;
        }

        /// <summary>
        /// 把值展开成 elements 个元素、共 modules 模块、最宽 maxWidth 的宽度（ISO/IEC 24724 附录的算法）；noNarrow 时不允许全部元素都宽于 1。
        /// </summary>
        private static int[] GetWidths(int value, int modules, int elements, int maxWidth, bool noNarrow)
        {
            var widths = new int[elements];
            int narrowMask = 0;
            int bar;
            // For each element but the last, the loop tries widths from 1 upward and subtracts the
            // count of patterns starting with that width until value goes negative. It then
            // restores that count and fixes the width; the last element takes the remaining
            // modules.
            for (bar = 0; bar < elements - 1; bar++)
            {
                int width, subValue;
                // Bit bar stays set only while the current width is 1, so narrowMask is 0 when no
                // earlier element is narrow.
                for (width = 1, narrowMask |= 1 << bar; ; width++, narrowMask &= ~(1 << bar))
                {
                    subValue = Combins(modules - width - 1, elements - bar - 2);
                    if (!noNarrow && narrowMask == 0 && modules - width - (elements - bar - 1) >= elements - bar - 1)
                    {
                        subValue -= Combins(modules - width - (elements - bar), elements - bar - 2);
                    }
                    if (elements - bar - 1 > 1)
                    {
                        int lessValue = 0;
                        // This removes patterns whose widest remaining element would exceed
                        // maxWidth.
                        for (int widest = modules - width - (elements - bar - 2); widest > maxWidth; widest--)
                        {
                            lessValue += Combins(modules - width - widest - 1, elements - bar - 3);
                        }
                        subValue -= lessValue * (elements - 1 - bar);
                    }
                    else if (modules - width > maxWidth)
                    {
                        subValue--;
                    }
                    value -= subValue;
                    if (value < 0)
                    {
                        break;
                    }
                }
                value += subValue;
                modules -= width;
                widths[bar] = width;
            }
            widths[bar] = modules;
            return widths;
        }

        private static int Combins(int n, int r)
        {
            long result = 1;
            for (int i = 1; i <= r; i++)
            {
                // Multiplying before dividing keeps every step whole. Example: C(5,2) goes 4, then
                // 4*5/2 = 10; an r of 0 or less returns 1.
                result = result * (n - r + i) / i;
            }
            return (int)result;
        }
    }
}
