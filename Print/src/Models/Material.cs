/*
 * Enumerates label materials and the byte values sent to the printer. P800Material repeats the
 * names of the first nine Material members with consecutive values from 0x00. The members from
 * RNR100600 on have no P800Material member of the same name.
 */
namespace TubeMarking.Models
{
    /// <summary>
    /// 物料
    /// </summary>
    public enum Material
    {
        Norm221_415,
        Norm_420_415,
        Norm_420_615,
        HT221_415,
        HT_420_415,
        HT_420_615,
        HS_420_415,
        HS_420_530,
        HS_430_615,
        RNR100600,
        RNR100900,
        RNR101200,
        RNR200100,
        RNR200200,
        RNR200400,
        RNR200600,
        RNR200800,
        RNR300200,
        RNR300400,
        RNR300600,
        RNR300800,
        RNR301000,
        RNR400400,
    }

    /// <summary>
    /// P800 的物料：值为发送给打印机的字节，P800.GetMaterial 按成员名对应 Material。
    /// </summary>
    public enum P800Material : byte
    {
        /// <summary>
        /// Matching to Material goes by name, so renaming a member on either side breaks the
        /// correspondence.
        /// </summary>
        Norm221_415 = 0x00,
        Norm_420_415 = 0x01,
        Norm_420_615 = 0x02,
        HT221_415 = 0x03,
        HT_420_415 = 0x04,
        HT_420_615 = 0x05,
        HS_420_415 = 0x06,
        HS_420_530 = 0x07,
        HS_430_615 = 0x08,
    }

    /// <summary>
    /// 切割模式：值为发送给打印机的字节
    /// </summary>
    public enum HalfCutMode : byte
    {
        /// <summary>
        /// These values go to the printer as bytes, so renumbering them changes what the device
        /// receives.
        /// </summary>
        None = 0x00,
        PingPong = 0x01,
        Line = 0x02,
        Configurable = 0x03,
    }

    /// <summary>
    /// 重复模式
    /// </summary>
    public enum RepeatMode
    {
        None,
        Repeat,
    }
}
