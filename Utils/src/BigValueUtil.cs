/*
 * Adds a double to the last number embedded in a string and returns the string with only that
 * number replaced; for example, "A12.5" plus 0.75 gives "A13.25". Add scans backward for the digit
 * run, then turns both that run and the delta into BigInteger digit strings aligned to one decimal
 * scale and sums them exactly. It then rebuilds the decimal text, restores leading zeros and cuts
 * the surplus trailing zeros before splicing the untouched head and tail text back around the
 * result.
 */
using System;
using System.Numerics;
namespace Utils
{
    public class BigValueUtil
    {
        public string Add(string text, double delta)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                // Blank or whitespace input gives an empty string, not the input itself.
                return string.Empty;
            }
            string txt = text;
            //计算数值位置
            int? begin = null;
            int? end = null;
            int dotCount = 0;
            int? dotIndex = null;

            //从后往前，计算最靠近1的数字串
            for (int i = txt.Length - 1; i >= 0; i--)
            {
                char item = txt[i];

                if (begin == null)
                {
                    if (item >= '0' && item <= '9')
                    {
                        begin = i;
                        end = i;
                    }
                }
                else
                {
                    if (item >= '0' && item <= '9')
                    {
                        end = i;
                    }
                    else if (item == '.')
                    {
                        dotCount++;
                        if (dotCount > 1)
                        {
                            // A second '.' ends the number, so for "1.2.3" only "2.3" is changed.
                            break;
                        }
                        dotIndex = i;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if (end != null && begin != null)
            {
                // Only the first 20 fraction digits take part in the sum; any later digits stay
                // unchanged in the tail text.
                if (dotIndex != null && begin - dotIndex > 20)
                {
                    begin = dotIndex + 20;
                }
                string subTxt = txt.Substring((int)end, ((int)begin - (int)end + 1));
                double sub_rate = 1;
                int sub_value_scale = 0;
                // The integer digit count (the whole length when there is no dot) is kept so that
                // leading zeros can be restored after the sum.
                int sub_value_length = subTxt.Length;
                int subIndex = subTxt.IndexOf(".");
                if (subIndex >= 0)
                {
                    sub_value_scale = subTxt.Length - subIndex - 1;
                    sub_rate = Math.Pow(10, sub_value_scale);
                    sub_value_length = subIndex;
                }
                string sub_value_str = subTxt.Replace(".", "");
                double delta_rate = 1;
                // Invariant and through decimal: a '.' point and no exponent (0.00001, not 1E-05).
                string delta_str = ((decimal)delta).ToString(System.Globalization.CultureInfo.InvariantCulture);
                // delta_value_scale counts the fraction digits of delta, for example 2 for "0.75".
                // A NaN, infinite or out-of-range delta makes the decimal cast above throw
                // OverflowException.
                int delta_value_scale = 0;
                int deltaIndex = delta_str.IndexOf(".");
                if (deltaIndex >= 0)
                {
                    delta_value_scale = delta_str.Length - deltaIndex - 1;
                    delta_rate = Math.Pow(10, delta_value_scale);
                }

                if (BigInteger.TryParse(sub_value_str, out BigInteger big_sub_value))
                {
                    // Each addend is scaled by the other's fraction rate so that both share scale
                    // sub+delta. In the example, 125*100 = 12500 and 75*10 = 750, which sum to
                    // 13250 at scale 3.
                    big_sub_value *= (BigInteger)delta_rate;

                    //对方的数据
                    BigInteger big_delta_value = BigInteger.Parse(delta_str.Replace(".", "")) * (BigInteger)sub_rate;

                    big_sub_value += big_delta_value;//获得和
                    string result_str = big_sub_value.ToString();

                    //插入小数点
                    int Scale = sub_value_scale + delta_value_scale;
                    if (Scale > 0)
                    {
                        // Padding to Scale+1 digits keeps one integer digit before the dot, so 5
                        // at scale 2 becomes "0.05".
                        result_str = result_str.PadLeft(Scale + 1, '0');
                        result_str = result_str.Insert(result_str.Length - Scale, ".");
                    }
                    //补整数位
                    int result_value_length = result_str.Length;
                    int result_index = result_str.IndexOf(".");
                    if (result_index > 0)
                    {
                        result_value_length = result_index;
                    }
                    // Restores the original integer width, so "v007" plus 1 gives "v008" rather
                    // than "v8".
                    if (result_value_length < sub_value_length)
                    {
                        for (int i = 0; i < sub_value_length - result_value_length; i++)
                        {
                            result_str = "0" + result_str;
                        }
                    }

                    //去除结果中小数位末端的0
                    int reserve = sub_value_scale;
                    if (delta_value_scale > reserve)
                    {
                        reserve = delta_value_scale;
                    }
                    if (reserve > 0)
                    {
                        int decimalEndZero_Count = result_str.Length - result_str.IndexOf(".") - 1 - reserve;
                        decimalEndZero_Count = result_str.Length - decimalEndZero_Count;
                        result_str = result_str.Substring(0, decimalEndZero_Count);
                    }

                    //替换结果
                    string txt_Head = "";
                    string txt_End = "";
                    // The head is everything before the number and the tail everything after it,
                    // both kept verbatim.
                    if ((int)end > 0)
                    {
                        txt_Head = txt.Substring(0, (int)end);
                    }
                    if ((int)begin < txt.Length - 1)
                    {
                        txt_End = txt.Substring((int)begin + 1, txt.Length - (int)begin - 1);
                    }
                    return txt_Head + result_str + txt_End;

                }
            }
            // Text containing no digits is returned unchanged.
            return text;
        }
    }
}
