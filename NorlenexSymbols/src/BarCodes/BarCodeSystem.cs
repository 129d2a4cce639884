/*
 * Declares the barcode symbologies and where human-readable text goes. ZXingEncoder switches on
 * BarCodeSystem and rejects values it has no case for, while several symbologies have their own
 * encoder classes.
 */
namespace Norlenex.BarCodes
{
    /// <summary>
    /// 条码码制
    /// </summary>
    public enum BarCodeSystem
    {
        Code128,
        Code128A,
        Code128B,
        Code128C,
        Codabar,
        Code39,
        Code25,
        Code25i,
        EAN,
        EAN13,
        EAN8,
        EAN128,
        UPCA,
        UPCE,
        UPCEAN,
        RSS14
    }

    /// <summary>
    /// 条码文字的位置
    /// </summary>
    public enum TextPosition
    {
        None,
        Bottom,
        Top
    }
}
