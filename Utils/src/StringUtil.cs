/*
 * Splits text into text elements with StringInfo's enumerator, so a surrogate pair or a base
 * character with its combining marks stays whole; Split yields them lazily and SplitToStringList
 * collects them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Utils
{
    public static class StringUtil
    {
        /// <summary>
        /// 按文本元素拆分：代理对、基字符及其组合标记各算一项。
        /// </summary>
        public static IEnumerable<string> Split(string text)
        {
            // A null text is read as empty, so it yields no elements instead of throwing.
            TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(text ?? string.Empty);
            while (enumerator.MoveNext())
            {
                yield return enumerator.GetTextElement();
            }
        }

        public static List<string> SplitToStringList(string text)
        {
            return Split(text).ToList();
        }
    }
}
