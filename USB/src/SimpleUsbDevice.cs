/*
 * Talks to the device with direct WriteFile and ReadFile calls on a handle opened without the
 * overlapped flag, so each call blocks its caller until the device finishes. Open runs once and
 * caches the raw handle that Write and Read use. Close releases that handle through the
 * SafeFileHandle. WriteAndRead writes and then makes one read of up to 1024 bytes, and returns
 * null if either step fails.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Threading;
using Utils;

namespace USB
{
    /// <summary>
    /// 简单Usb, 直接调用WriteFile和ReadFile, 会丢包!!!!!!
    /// </summary>
    public class SimpleUsbDevice : IUsbDevice
    {
        /// <summary>
        /// This raw handle comes from DangerousGetHandle of safeFileHandle, which is kept so that
        /// the GC does not close the handle under the object. It is released only by Close.
        /// </summary>
        IntPtr fileHandle ;
        /// <summary>
        /// Owns the handle. Closing it also invalidates fileHandle.
        /// </summary>
        SafeFileHandle safeFileHandle;
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint FILE_FLAG_OVERLAPPED = 0x40000000;
        const uint OPEN_EXISTING = 3;
        /// <summary>
        /// True from the start of Open until a failure or Close. While it is set, Open returns at
        /// once.
        /// </summary>
        private bool _isOpend =false;
        public SimpleUsbDevice(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        public bool Open()
        {
            try
            {
                if (_isOpend)
                {
                    return true;
                }
                _isOpend = true;
                // Flags 0 instead of FILE_FLAG_OVERLAPPED, so ReadFile and WriteFile block until
                // they finish. Share mode 0 makes the open exclusive.
                safeFileHandle = Kernel32.CreateFile(Path, GENERIC_READ | GENERIC_WRITE, 0u, 0u, OPEN_EXISTING, 0u, 0);
                if (!safeFileHandle.IsInvalid)
                {
                    this.fileHandle = safeFileHandle.DangerousGetHandle();
                    _isOpend = true;
                    return true;
                }
                _isOpend = false;
                return false;
            }
            catch (Exception ex)
            {
                _isOpend = false;
                LogUtil.Log(ex);
                return false;
            }
        }
        public bool Write(byte[] data, int writeTimeOut = 5000)
        {
            try
            {
                if (!this.Open())
                {
                    return false;
                }
                uint wMsg = 0;
                NativeOverlapped lpOverlapped = new NativeOverlapped();
                // Write returns the WriteFile result; on false GetLastError returns the Win32 code.
                return Kernel32.WriteFile(fileHandle, data, (uint)data.Length, out wMsg, ref lpOverlapped);
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
                return false;
            }
        }
        public string GetLastError()
        {
            return Kernel32.GetLastError();
        }
        public byte[] Read(int readTimeOut = 1000)
        {
            try
            {
                if (!this.Open())
                {
                    return null;
                }
                // One blocking read of up to 1024 bytes. The result is trimmed to the bytes
                // actually read, and zero bytes or a failed call give null.
                Byte[] bufferResult = new Byte[1024];
                int realResult = this.Read(bufferResult, 0, bufferResult.Length);
                if (realResult <= 0)
                    return null;
                Byte[] revbyte = new Byte[realResult];
                for (int i = 0; i < realResult; i++)
                {
                    revbyte[i] = bufferResult[i];
                }
                return revbyte;
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            return null;
        }
        /// <summary>
        /// fixed pins the array so the native call can write through the pointer. index is added to
        /// that pointer, so index plus count must stay within the array. On failure 0 is returned
        /// and the Win32 code stays available to GetLastError.
        /// </summary>
        unsafe int Read(Byte[] buffer, int index, int count)
        {
            int back = 0;
            fixed (byte* pRecBuf = buffer)
            {
                if (!Kernel32.ReadFile(this.fileHandle, pRecBuf + index, count, &back, 0))
                {
                    return 0;
                }
            }
            return back;
        }
        public byte[] WriteAndRead(byte[] command, int readTimeOut = 1000)
        {
            // Uses a fixed 5000 ms write limit. The read runs only after a successful write.
            if (this.Write(command, 5000))
            {
                var rev = this.Read(readTimeOut);
                return rev;
            }
            return null;
        }

        public void Close()
        {
            try
            {
                // Clearing the flag first means the next Open creates a new handle even if Close
                // throws.
                if (_isOpend)
                {
                    _isOpend = false;
                    this.safeFileHandle.Close();
                }
            }
            catch(Exception ex)
            {
                LogUtil.Log(ex);
            }
        }

        public void ClearReadChannel()
        {
            // Each Read here blocks in ReadFile regardless of the 100, so the loop ends only when
            // a read returns nothing or fails.
            byte[] temp = null;
            do
            {
                temp = Read(100);
            } while (temp != null && temp.Length >= 0);
        }

        public void StartRev()
        {
            throw new NotImplementedException();
        }

        public void StopRev()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Closes the handle when the object is collected without Close.
        /// </summary>
        ~SimpleUsbDevice() => this.Close();
    }
}
