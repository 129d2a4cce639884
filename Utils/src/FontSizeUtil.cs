namespace Utils
{
    /// <summary>
    /// 字型換算
    /// </summary>
    public class FontSizeUtil
    {
        /// <summary>
        /// 换算显示字型比例
        /// </summary>
        public static double GetDisplayFontSizeScale_PixelToMM()
        {
            // One typographic point is 1/72 inch, which is 25.4 / 72 ≈ 0.35278 mm.
            return 0.35277777777777775;
        }
    }
}
