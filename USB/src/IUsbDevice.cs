/*
 * Declares the operations a printer driver uses on a USB device: open and close it, write
 * commands, read replies, plus StartRev and StopRev.
 */
namespace USB
{
    /// <summary>
    /// USB设备：打印机驱动通过它收发命令。
    /// </summary>
    public interface IUsbDevice
    {
        bool Open();

        void Close();

        string GetLastError();

        bool Write(byte[] data, int writeTimeOut = 10000);

        byte[] Read(int readTimeOut = 20000);

        byte[] WriteAndRead(byte[] command, int readTimeOut = 20000);

        void ClearReadChannel();

        void StartRev();

        void StopRev();
    }
}
