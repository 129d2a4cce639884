/*
 * Talks to the device through an overlapped Win32 handle wrapped in an asynchronous FileStream,
 * and runs each write and each read on its own background thread. Write starts a write thread and
 * polls a completion flag. Read and WriteAndRead start a read thread that retries empty reads and
 * puts the first chunk into the shared _buffer, which the caller polls in 10 ms steps. Every
 * public operation calls Open first, so the device reopens on demand after Close. Dispose releases
 * the stream, then the handle.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Threading;
using Utils;

namespace USB
{
    /// <summary>
    /// 同步Usb
    /// </summary>
    public class SyncUsbDevice : IUsbDevice, IDisposable
    {
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint FILE_FLAG_OVERLAPPED = 0x40000000;
        const uint OPEN_EXISTING = 3;
        private bool _isOpend =false;
        private SafeFileHandle _safeFileHandle;
        private FileStream _fileStream;
        /// <summary>
        /// The latest chunk from the read thread. Null means no reply yet, and callers copy it and
        /// reset it to null.
        /// </summary>
        public byte[] _buffer;
        /// <summary>
        /// The single outstanding read thread. BeginRead starts no new one while this one is alive.
        /// </summary>
        Thread _readThread;
        Thread _writeThread;
        /// <summary>
        /// Reset by BeginWrite and set only by the current write thread after Write and Flush
        /// return. Write polls it.
        /// </summary>
        bool _isWriteCompleted;

        public SyncUsbDevice(string path)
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
            // A handle closed while the flag still says open leads through Close to a fresh open.
            // Otherwise the existing stream is reused.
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
                // Exclusive access (share mode 0) with overlapped I/O, which is why the stream is
                // built with isAsync set to true.
                _safeFileHandle = Kernel32.CreateFile(Path, GENERIC_READ | GENERIC_WRITE, 0u, 0u, OPEN_EXISTING, FILE_FLAG_OVERLAPPED, 0);
                if (!_safeFileHandle.IsInvalid)
                {
                    // The stream is built on a background thread and awaited by polling, so a
                    // constructor that does not return cannot hold Open past 2000 ms.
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
                    })
                    { IsBackground = true};
                    thread.Start();
                    var openTimeOut = 2000;
                    var waitedTime = 0;
                    var step = 10;
                    // At most 200 sleeps of 10 ms before the open is treated as failed.
                    while (waitedTime<openTimeOut && _fileStream==null)
                    {
                        Thread.Sleep(step);
                        waitedTime += step;
                    }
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
            return false;
        }

        public string GetLastError()
        {
            return "";
        }

        public void Close()
        {
            // Close is Dispose. Because Dispose clears the open flag, a later call reopens the
            // device.
            this.Dispose();
        }

        /// <summary>
        /// Writes first and starts the read thread only after Write succeeds. The read thread and
        /// the poll loop both use readTimeOut.
        /// </summary>
        public byte[] WriteAndRead(byte[] command, int readTimeOut = 20000)
        {
            // Cleared before the exchange so that an earlier chunk is not returned as this
            // command's reply.
            _buffer = null;
            if (!Open())
            {
                return null;
            }
            if (!Write(command))
            {
                return null;
            }
            BeginRead(readTimeOut);
            var timeout = 0;
            var step = 10;
            while (_buffer == null && timeout < readTimeOut)
            {
                timeout += step;
                Thread.Sleep(step);
            }
            // A copy is returned and the field cleared, so the next exchange starts from null.
            if (_buffer != null)
            {
                var buffer = new byte[_buffer.Length];
                _buffer.CopyTo(buffer, 0);
                _buffer = null;
                return buffer;
            }
            return null;
        }
        
        /// <summary>
        /// Every call starts a read thread, unless an earlier one is still reading, and returns the
        /// first non-empty chunk, at most 1024 bytes. It returns null after readTimeOut ms.
        /// </summary>
        public byte[] Read(int readTimeOut = 20000)
        {
            _buffer = null;
            if (!Open())
            {
                return null;
            }
            BeginRead(readTimeOut);
            var timeOut = 0;
            var step = 10;
            while (_buffer == null && timeOut < readTimeOut)
            {
                timeOut += step;
                Thread.Sleep(step);
            }
            if (_buffer != null)
            {
                var buffer = new byte[_buffer.Length];
                _buffer.CopyTo(buffer, 0);
                _buffer = null;
                return buffer;
            }
            return null;
        }

        private void BeginRead(int readTimeOut)
        {
            // A read thread still blocked from a call that timed out reads this call's reply, so
            // no second thread reads the same stream.
            if (this._readThread != null && this._readThread.IsAlive)
            {
                return;
            }
            // 启动接收线程
            this._readThread = new Thread(RunRead);
            this._readThread.IsBackground = true;
            // The timeout travels as the thread's object argument and is parsed back in RunRead.
            this._readThread.Start(readTimeOut);
        }

        private void RunRead(object arg)
        {
            try
            {
                var readTimeOut = 0;
                // arg is the boxed int from BeginRead. If parsing failed, readTimeOut would stay 0
                // and the loop would run only once.
                int.TryParse(arg.ToString(), out readTimeOut);
                var buffer = new byte[1024];
                int count = 0;
                var readedTime = 0;
                bool iswait = false;
                int waitStep = 50;
                do
                {
                    count = 0;
                    if (_fileStream!=null)
                    {
                        // Read blocks until data comes. A zero count sleeps 50 ms and tries again,
                        // so with readTimeOut 20000 there are up to 400 empty reads.
                        count = _fileStream.Read(buffer, 0, buffer.Length);
                    }
                    iswait = count <= 0;
                    if (iswait)
                    {
                        readedTime += waitStep;
                        Thread.Sleep(waitStep);
                    }
                } while (readedTime<readTimeOut &iswait);


                // Only a non-empty chunk is published. A timeout or a logged exception leaves
                // _buffer null, and the caller's poll then runs out.
                if (count > 0)
                {
                    var read = new byte[count];
                    Array.Copy(buffer, read, count);
                    _buffer = read;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }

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
                // The write runs on its own thread while this loop polls the flag every 10 ms.
                // With the default 10000 ms that is up to 1000 polls, and a timeout returns false
                // while the thread may still be writing.
                BeginWrite(data);
                // 等待发送完成
                var timeOut = 0;
                while (!_isWriteCompleted && timeOut < writeTimeOut)
                {
                    timeOut += 10;
                    Thread.Sleep(10);
                }
                return _isWriteCompleted;
            }
            catch (Exception ex)
            {
                LogUtil.Debug($"write: failed");
                LogUtil.Log(ex);
            }
            return false;
        }

        private void BeginWrite(byte[] data)
        {
            // Reset before the thread starts, so the flag from the previous write cannot count for
            // this one.
            this._isWriteCompleted = false;
            this._writeThread = new Thread(() =>
            {
                WriteSync(data);
            });
            this._writeThread.Name = "Write Thread";
            this._writeThread.IsBackground = true;
            this._writeThread.Start();
        }
        private void WriteSync(byte[] data)
        {
            try
            {
                if (_fileStream!=null)
                {
                    // A blocking write followed by Flush. Either one throwing leaves the flag
                    // false, so Write reports failure when its wait runs out.
                    _fileStream.Write(data, 0, data.Length);
                    _fileStream.Flush();
                    // This is set only after both Write and Flush return without throwing, and only
                    // by the current write's thread, not by one that an earlier Write gave up on.
                    if (Thread.CurrentThread == this._writeThread)
                    {
                        _isWriteCompleted = true;
                    }
                }
            }
            catch (Exception exx)
            {
                LogUtil.Log(exx);
            }
        }
        public void ClearReadChannel()
        {
            // Reads with a 100 ms limit until a Read returns null. The length test holds for every
            // non-null array, so only a timeout or a failed open ends the loop.
            byte[] temp = null;
            do
            {
                temp = Read(100);
            } while (temp != null && temp.Length >= 0);
        }
        public void Dispose()
        {
            // Cleared first so that the next Open builds a new handle and stream.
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
        ~SyncUsbDevice() => this.Close();
    }
}
