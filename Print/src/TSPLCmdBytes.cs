/*
 * Holds the bytes of the command that asks a TSPL label printer for its status.
 */
namespace Print
{
    /// <summary>
    /// TSPL：标签打印机的编程语言，官方文件：http://www.tscprinters.com/Document/Programmers_Reference_Guide.pdf
    /// </summary>
    public static class TSPLCmdBytes
    {
        /// <summary>
        /// 命令打印机返回状态
        /// </summary>
        public static byte[] GetState
        {
            // Builds a new array on each read, so a caller changing it does not affect later
            // reads.
            get { return new byte[] { 0x1b, 0x21, 0x3f }; }
        }
    }
}
