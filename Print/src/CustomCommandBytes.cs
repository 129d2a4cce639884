/*
 * Supplies printer command byte sequences as properties that allocate a new array on every read. A
 * caller can write its parameter into the array without changing what the next caller gets. Query
 * commands are sent as they are, setting commands end in a parameter byte, and the framing
 * commands expect length fields and data appended after them.
 */
namespace Print
{
    /// <summary>
    /// Custom 指令集。每次读取都新建数组，调用方会把参数写进最后一个字节。
    /// </summary>
    public static class CustomCommandBytes
    {
        /// <summary>
        /// 回复2字节：缓冲区大小，低字节在前
        /// </summary>
        public static byte[] GetBufferSize { get { return new byte[] { 0x1f, 0x01 }; } }
        /// <summary>
        /// 回复1字节：bit4 错误，bit5 忙
        /// </summary>
        public static byte[] GetState { get { return new byte[] { 0x1f, 0x02 }; } }
        /// <summary>
        /// 回复1字节状态位，或2字节（第二字节为扩展错误码）
        /// </summary>
        public static byte[] GetError { get { return new byte[] { 0x1f, 0x03 }; } }
        /// <summary>
        /// 回复首字节0，其后为碳带信息（全0为无碳带）
        /// </summary>
        public static byte[] GetRibbonInfo { get { return new byte[] { 0x1f, 0x04 }; } }
        /// <summary>
        /// The three paper-type commands differ only in their last byte.
        /// </summary>
        public static byte[] SetPaperType_Continuous { get { return new byte[] { 0x1f, 0x10, 0x00 }; } }
        public static byte[] SetPaperType_Gap { get { return new byte[] { 0x1f, 0x10, 0x01 }; } }
        public static byte[] SetPaperType_Black { get { return new byte[] { 0x1f, 0x10, 0x02 }; } }
        /// <summary>
        /// Density, speed, cut-mode, cut-depth and material commands end in a zero byte that the
        /// caller replaces with its value.
        /// </summary>
        public static byte[] SetPrintDensity { get { return new byte[] { 0x1f, 0x11, 0x00 }; } }
        public static byte[] SetPrintSpeed { get { return new byte[] { 0x1f, 0x12, 0x00 }; } }
        public static byte[] SetHalfCutMode { get { return new byte[] { 0x1f, 0x13, 0x00 }; } }
        public static byte[] SetHalfCutDepth { get { return new byte[] { 0x1f, 0x14, 0x00 }; } }
        public static byte[] SetMataril { get { return new byte[] { 0x1f, 0x15, 0x00 }; } }
        /// <summary>
        /// 其后：8个参数字节，4字节数据长度（低字节在前），再接该长度的行数据
        /// </summary>
        public static byte[] SetLabelParameters { get { return new byte[] { 0x1f, 0x20 }; } }
        /// <summary>
        /// 打印一行：其后1字节字节数，再接该数量的像素字节
        /// </summary>
        public static byte[] PrintLine { get { return new byte[] { 0x16 }; } }
        /// <summary>
        /// 走纸：其后1字节行数
        /// </summary>
        public static byte[] Forward { get { return new byte[] { 0x1f, 0x21 }; } }
        public static byte[] HalfCut { get { return new byte[] { 0x1f, 0x22 }; } }
        public static byte[] GoToNextGap { get { return new byte[] { 0x1f, 0x23 }; } }
        public static byte[] GoToFullCutPosition { get { return new byte[] { 0x1f, 0x24 }; } }
        public static byte[] Initialize { get { return new byte[] { 0x1f, 0x25 }; } }
    }
}
