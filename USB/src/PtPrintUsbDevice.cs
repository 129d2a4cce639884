/*
 * Implements the device interface by handing each call to the native print library, which takes
 * the device path on every call. Open, Close and ClearReadChannel keep no state, and each Write,
 * Read or WriteAndRead is a single library call.
 */
using System;
using Utils;

namespace USB
{
    public class PtPrintUsbDevice : IUsbDevice
    {
        public PtPrintUsbDevice(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public bool Open()
        {
            return true;
        }

        public void Close()
        {
        }
        public string GetLastError()
        {
            return string.Empty;
        }

        public bool Write(byte[] data, int writeTimeOut = 10000)
        {
            bool rev = false;
            try
            {
                // A null data array throws on its Length here. That exception is caught, logged
                // and returned as false.
                rev = PrintInterface.Send_Print_write_Cmd(data, Path, (uint)data.Length);
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
                rev = false;
            }
            return rev;
        }

        public byte[] Read(int readTimeOut = 2000)
        {
            // The library writes into this 100-byte array, and the whole array is returned,
            // including any bytes the reply did not fill.
            var bs = new byte[100];
            // A one-byte array is sent with length 0, so the call carries no command bytes.
            byte[] data = { 0 };
            var flag = PrintInterface.Send_Print_read_Cmd1(data, Path, 0, ref bs[0],(uint)readTimeOut);
            if (flag)
            {
                return bs;
            }
            return null;
        }

        public byte[] WriteAndRead(byte[] command, int readTimeOut = 2000)
        {

            var bs = new byte[100];
            // Passes a fixed 1000 as the timeout, not readTimeOut.
            var flag = PrintInterface.Send_Print_read_Cmd1(command, Path, (uint)command.Length, ref bs[0], 1000);
            if (flag)
            {
                return bs;
            }
            return null;
        }

        public void ClearReadChannel()
        {

        }

        public void StartRev()
        {
            throw new NotImplementedException();
        }

        public void StopRev()
        {
            throw new NotImplementedException();
        }
    }
}
