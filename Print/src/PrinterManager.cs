using USB;

namespace Print
{
    /// <summary>
    /// 打印机管理
    /// </summary>
    public static class PrinterManager
    {
        /// <summary>
        /// 为设备路径创建USB设备
        /// </summary>
        public static IUsbDevice GetUsbDevice(string vPath)
        {
            return new SyncUsbDevice(vPath);
        }
    }
}
