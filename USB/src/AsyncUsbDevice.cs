/*
 * Talks to the device through a Win32 handle opened for overlapped I/O and wrapped in an
 * asynchronous FileStream. Open creates the handle, builds the stream on a helper thread and polls
 * up to 2000 ms for it. Write, Read and WriteAndRead each call Open first, so a closed device
 * reopens when it is next used. Replies pass through the shared _buffer field: a background thread
 * fills it with one chunk from the stream, and the caller polls it every 10 ms until it is set or
 * the timeout runs out. Dispose releases the stream, then the handle, and clears the open flag.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Threading;
using Utils;

namespace USB
{
    /// <summary>
    /// 异步Usb
    /// 
    /// 测试版本，性能超差
    /// 
    /// </summary>
    public class AsyncUsbDevice : IUsbDevice, IDisposable
    {
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// Overlapped mode on the handle is why the FileStream below is built with isAsync set to
        /// true, since the stream's mode has to match the handle's.
        /// </summary>
        const uint FILE_FLAG_OVERLAPPED = 0x40000000;
        const uint OPEN_EXISTING = 3;
        /// <summary>
        /// Set before CreateFile and reset on each failing path, so Open's early return sees it as
        /// true only once a stream was built.
        /// </summary>
        private bool _isOpend =false;
        private SafeFileHandle _safeFileHandle;
        private FileStream _fileStream;
        /// <summary>
        /// Holds the latest reply chunk, and null means no reply yet. The read thread sets it, and
        /// the polling caller copies it and sets it back to null.
        /// </summary>
        public byte[] _buffer;
        /// <summary>
        /// The single outstanding read thread. BeginRead starts no new one while this one is alive.
        /// </summary>
        Thread _beginReadThread;

        public AsyncUsbDevice(string path)
        {
            this.Path = path;
        }

        public string Path
        {
            get;
            private set;
        }

        public bool Open()
        {
            // If the handle was closed while the flag still says open, Close resets the state and
            // a fresh open follows. Otherwise the existing stream is reused and nothing touches
            // the device.
            if (_isOpend)
            {
                if(_safeFileHandle.IsClosed)
                {
                    this.Close();
                }
                else
                {
                    return true;
                }
            }
            _isOpend = true;
            try
            {
                // Share mode 0 asks for exclusive access, so a second open of the same path fails
                // until this handle is released. A failed open gives an invalid handle rather than
                // an exception.
                _safeFileHandle = Kernel32.CreateFile(Path, GENERIC_READ | GENERIC_WRITE, 0u, 0u, OPEN_EXISTING, FILE_FLAG_OVERLAPPED, 0);
                if (!_safeFileHandle.IsInvalid)
                {
                    // The stream is built on its own thread and awaited by polling, so a
                    // constructor that does not return cannot hold Open past the 2000 ms limit.
                    var thread = new Thread(() =>
                    {
                        try
                        {
                            _fileStream = new FileStream(_safeFileHandle, FileAccess.ReadWrite, 1024,true);
                        }
                        catch (Exception exx)
                        {
                            LogUtil.Log(exx);
                        }
                    });
                    thread.Start();
                    var openTimeOut = 2000;
                    var waitedTime = 0;
                    var step = 10;
                    // Sleeps 10 ms per step, so it waits at most 200 steps (2000 ms) before
                    // treating the open as failed.
                    while (waitedTime<openTimeOut && _fileStream==null)
                    {
                        Thread.Sleep(step);
                        waitedTime += step;
                    }
                    // Drops any reply left from before this open, so it cannot be taken as a new
                    // reply.
                    _buffer = null;
                    if (_fileStream!=null)
                    {
                        _isOpend = true;
                    }
                    else
                    {
                        // The exclusive handle is closed, so a later Open can take the device.
                        _safeFileHandle.Dispose();
                        _isOpend = false;
                    }
                    return _isOpend;
                }
                _isOpend =false;
                return _isOpend;
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            // Reached only when CreateFile or the thread start threw. The exception is logged and
            // the result is false.
            return false;
        }

        public string GetLastError()
        {
            // Always empty. Failures here are only written to the log.
            return "";
        }

        public void Close()
        {
            // Close is Dispose. Because Dispose clears _isOpend, a later Open builds a new handle
            // and stream.
            this.Dispose();
        }

        public byte[] WriteAndRead(byte[] command, int readTimeOut = 20000)
        {
            // Cleared before the write so that a chunk left from an earlier exchange is not
            // returned as this command's reply.
            _buffer = null;
            if (!Open())
            {
                return null;
            }
            // The Write result is not checked, so the outcome depends only on whether a chunk
            // arrives within readTimeOut.
            Write(command);
            BeginRead();
            var timeout = 0;
            var step = 10;
            // With the default 20000 ms and 10 ms steps, this waits through at most 2000 polls.
            while(_buffer==null && timeout<readTimeOut)
            {
                timeout += step;
                Thread.Sleep(step);
            }
            if (_buffer!=null)
            {
                // Returns a copy and clears the shared field, so the next call starts from null.
                var buffer = new byte[_buffer.Length];
                _buffer.CopyTo(buffer, 0);
                _buffer = null;
                return buffer;
            }
            return null;
        }
        /// <summary>
        /// readTimeOut doubles as the write timeout, and the same limit then applies to the read.
        /// The write result is ignored.
        /// </summary>
        public byte[] Read(byte[] data, int readTimeOut = 20000)
        {
            Write(data, readTimeOut);
            return Read(readTimeOut);
        }
        /// <summary>
        /// Every call starts a read thread, unless an earlier one is still reading. The reply is the
        /// first chunk the device returns, at most 1024 bytes.
        /// </summary>
        public byte[] Read(int readTimeOut = 20000)
        {
            _buffer = null;
            if (!Open())
            {
                return null;
            }
            BeginRead();
            var timeOut = 0;
            var step = 10;
            while (_buffer==null && timeOut< readTimeOut)
            {
                timeOut += step;
                Thread.Sleep(step);
            }
            if (_buffer != null)
            {
                var buffer = new byte[_buffer.Length];
                _buffer.CopyTo(buffer, 0);
                _buffer = null;
                _fileStream.Flush();
                return buffer;
            }
            return null;
        }

        private void BeginRead()
        {
            // A read still pending from a call that timed out reads this call's reply, so no
            // second thread reads the same stream.
            if (this._beginReadThread != null && this._beginReadThread.IsAlive)
            {
                return;
            }
            // 启动接收线程
            this._beginReadThread = new Thread(RunBeginRead);
            // A background thread does not keep the process alive while it is blocked in a device
            // read.
            this._beginReadThread.IsBackground = true;
            this._beginReadThread.Start();
        }
        private void RunBeginRead()
        {
            try
            {
                // Makes one blocking read of up to 1024 bytes. A zero count leaves _buffer null,
                // so the caller times out. An exception, for example from a stream disposed during
                // the read, is logged and ends the thread.
                var buffer = new byte[1024];
                var count = _fileStream.Read(buffer, 0, buffer.Length);
                if (count > 0)
                {
                    var read = new byte[count];
                    Array.Copy(buffer, read, count);
                    _buffer = read;
                    _fileStream.Flush();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }

        /// <summary>
        /// Callback passed to BeginWrite. EndWrite finishes the operation and raises any write
        /// error, which is logged. It is skipped once Dispose has cleared the stream.
        /// </summary>
        protected void WriteCompleted(IAsyncResult iResult)
        {
            try
            {
                if (_fileStream!=null)
                {
                    _fileStream.EndWrite(iResult);
                }
            }
            catch (Exception exx)
            {
                LogUtil.Log(exx);
            }
        }

        public bool Write(byte[] data, int writeTimeOut = 10000)
        {
            try
            {
                if (!Open())
                {
                    return false;
                }
                if (data==null || data.Length==0)
                {
                    // 发送空数据
                    return true;
                }
                // Only logs. The write is still attempted when CanWrite is false.
                if (!_fileStream.CanWrite)
                {
                    // 测试，打个日志
                    LogUtil.Debug("Can not Write !!!!!!!!!!");
                }
                _fileStream.Flush();
                // The loop below polls IsCompleted every 10 ms. On timeout Write returns false,
                // while the started write may still complete and reach WriteCompleted later.
                var iResult = _fileStream.BeginWrite(data, 0, data.Length, WriteCompleted, null);
                // 等待发送完成
                var timeOut = 0;
                while (!iResult.IsCompleted && timeOut < writeTimeOut)
                {
                    timeOut += 10;
                    Thread.Sleep(10);
                }
                _fileStream.Flush();
                return iResult.IsCompleted;
            }
            catch (Exception ex)
            {
                LogUtil.Debug($"write: failed");
                LogUtil.Log(ex);
            }
            return false;
        }

        /// <summary>
        /// Reads with a 100 ms limit until a Read returns null. The length test holds for every
        /// non-null array, so only a timeout or a failed open ends the loop.
        /// </summary>
        public void ClearReadChannel()
        {
            byte[] temp = null;
            do
            {
                temp = Read(100);
            } while (temp != null && temp.Length >= 0);
        }

        /// <summary>
        /// The stream is disposed before the handle it wraps. The separate handle check covers an
        /// open where no stream was built.
        /// </summary>
        public void Dispose()
        {
            _isOpend = false;
            try
            {
                if (_fileStream != null)
                {
                    _fileStream.Dispose();
                    _fileStream = null;
                }
                if (_safeFileHandle != null && !_safeFileHandle.IsClosed)
                {
                    _safeFileHandle.Dispose();
                }
            }
            catch (Exception exx)
            {
                _fileStream = null;
                LogUtil.Log(exx);
            }
            // The finalizer also reaches here through Close, and suppressing finalization keeps a
            // disposed object from running it again.
            GC.SuppressFinalize(this);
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
        /// Releases the stream and handle when the object is collected without Close or Dispose.
        /// </summary>
        ~AsyncUsbDevice() => this.Close();

    }
}
