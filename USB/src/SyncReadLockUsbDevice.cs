/*
 * Talks to the device through an overlapped Win32 handle wrapped in an asynchronous FileStream.
 * Each write runs on its own thread. Reads run either on a short-lived read thread started by Read
 * or in a continuous receive loop started by StartRev. Replies pass through the shared _buffer
 * field, which those threads set and callers poll in 10 ms steps. WriteAndRead starts no reader
 * itself, so it needs the StartRev loop or a read thread still alive from an earlier Read. Close
 * stops the receive loop before disposing the stream and handle.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using Utils;

namespace USB
{
    /// <summary>
    /// 同步Usb，读加锁
    /// 
    /// 读时，写会引起磁盘空间不足
    /// </summary>
    public class SyncReadLockUsbDevice : IUsbDevice, IDisposable
    {
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint FILE_FLAG_OVERLAPPED = 0x40000000;
        const uint OPEN_EXISTING = 3;
        private bool _isOpend = false;
        private SafeFileHandle _safeFileHandle;
        private FileStream _fileStream;
        /// <summary>
        /// The latest received chunk. The receive loop overwrites it on every non-empty read, so
        /// readers take the reference once before copying it.
        /// </summary>
        public byte[] _buffer;
        /// <summary>
        /// The single outstanding read thread. BeginRead starts no new one while this one is alive.
        /// </summary>
        Thread _readThread;
        Thread _writeThread;
        /// <summary>
        /// Reset by BeginWrite and set by the current write thread after Write and Flush. Write
        /// polls it.
        /// </summary>
        bool _isWriteCompleted;
        /// <summary>
        /// Replaced by each StartRev, so StopRev cancels the token of the loop started last.
        /// </summary>
        CancellationTokenSource cts = new CancellationTokenSource();
        AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        Thread _receiveThread;

        public SyncReadLockUsbDevice(string path)
        {
            this.Path = path;
        }

        public string Path
        {
            get;
            private set;
        }
        readonly object _syncLock = new object();
        public bool Open()
        {
            // A handle closed while the flag still says open leads through Close, which also stops
            // the receive loop, to a fresh open.
            if (_isOpend)
            {
                if (_safeFileHandle.IsClosed)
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
                // Exclusive access (share mode 0) with overlapped I/O, matching the isAsync stream
                // built below.
                _safeFileHandle = Kernel32.CreateFile(Path, GENERIC_READ | GENERIC_WRITE, 0u, 0u, OPEN_EXISTING, FILE_FLAG_OVERLAPPED, 0);
                if (!_safeFileHandle.IsInvalid)
                {
                    // The stream is built on a background thread and awaited by polling, so a
                    // constructor that does not return cannot hold Open past 2000 ms.
                    var thread = new Thread(() =>
                    {
                        try
                        {
                            _fileStream = new FileStream(_safeFileHandle, FileAccess.ReadWrite, 1024, true);
                        }
                        catch (Exception exx)
                        {
                            LogUtil.Log(exx);
                        }
                    })
                    { IsBackground = true };
                    thread.Start();
                    var openTimeOut = 2000;
                    var waitedTime = 0;
                    var step = 10;
                    // At most 200 sleeps of 10 ms before the open is treated as failed.
                    while (waitedTime < openTimeOut && _fileStream == null)
                    {
                        Thread.Sleep(step);
                        waitedTime += step;
                    }
                    _buffer = null;
                    if (_fileStream != null)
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
                _isOpend = false;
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
            // Stopping the loop first keeps it from reading the stream while Dispose releases it.
            StopRev();
            this.Dispose();
        }

        public byte[] WriteAndRead(byte[] command, int readTimeOut = 20000)
        {
            // Cleared before the write so that a chunk stored by the receive loop earlier is not
            // taken as this reply.
            _buffer = null;
            if (!Open())
            {
                return null;
            }
            // No read thread is started here. The reply must come from the StartRev loop or from a
            // read thread that an earlier Read left running.
            Write(command);
            var timeout = 0;
            var step = 10;
            // With the default 20000 ms, this is at most 2000 polls of 10 ms.
            while (_buffer == null && timeout < readTimeOut)
            {
                timeout += step;
                Thread.Sleep(step);
            }

            // Read once: the receive thread may replace _buffer between the length and the copy.
            var received = _buffer;
            if (received != null)
            {
                var buffer = new byte[received.Length];
                received.CopyTo(buffer, 0);
                return buffer;
            }
            return null;
        }


        /// <summary>
        /// Starts its own read thread, unless an earlier one is still reading, which runs alongside
        /// the StartRev loop if that loop is active.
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
            // The shared reference is read only once, as in WriteAndRead, because the receive loop
            // may replace it at any moment.
            var received = _buffer;
            if (received != null)
            {
                var buffer = new byte[received.Length];
                received.CopyTo(buffer, 0);
                // Cleared here. WriteAndRead leaves the reply in _buffer.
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
                    if (_fileStream != null)
                    {
                        // Read blocks until the device returns data. A zero count sleeps 50 ms and
                        // tries again, so a 20000 ms limit allows up to 400 empty reads.
                        count = _fileStream.Read(buffer, 0, buffer.Length);
                    }
                    iswait = count <= 0;
                    if (iswait)
                    {
                        readedTime += waitStep;
                        Thread.Sleep(waitStep);
                    }
                } while (readedTime < readTimeOut & iswait);


                // Only a non-empty chunk is published. A timeout or a logged exception leaves
                // _buffer unchanged.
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
                if (_fileStream != null)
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
                if (data == null || data.Length == 0)
                {
                    // 发送空数据
                    return true;
                }
                if (!_fileStream.CanWrite)
                {
                    // 测试，打个日志
                    LogUtil.Debug("Can not Write !!!!!!!!!!");
                }
                // The write runs on its own thread while this loop polls the flag every 10 ms. On
                // timeout Write returns false, while that thread may still be writing.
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
                if (_fileStream != null)
                {
                    // Logs the outgoing bytes as hex pairs before they are written.
                    LogUtil.Info("写数据：" + BitConverter.ToString(data.ToArray()));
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
                // Covers an open where the handle exists but no stream was built.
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

        ~SyncReadLockUsbDevice() => this.Close();

        public void StartRev()
        {
            // A fresh token source lets the loop run again after StopRev cancelled the previous
            // one.
            cts = new CancellationTokenSource();
            _receiveThread = new Thread(ReceiveData);
            _receiveThread.IsBackground = true;
            _receiveThread.Start();
        }

        void ReceiveData()
        {
            try
            {

                byte[] bufRead = new byte[1024];

                int lenRead = 0;


                while (cts.Token.IsCancellationRequested == false)
                {
                    lenRead = 0;
                    if (_fileStream != null)
                    {
                        // Sleeps 50 ms before each read. Read then blocks until data comes, so the
                        // cancellation check runs again only after a read returns.
                        Thread.Sleep(50);
                        lenRead = _fileStream.Read(bufRead, 0, bufRead.Length);
                    }
                    if (lenRead > 0)
                    {
                        byte[] responseData = new byte[lenRead];
                        Array.Copy(bufRead, responseData, lenRead);
                        // Each chunk replaces the shared reply. A chunk that no caller took before
                        // the next read is overwritten.
                        _buffer = responseData;
                        LogUtil.Info("读取到数据：" + BitConverter.ToString(responseData.ToArray()));
                    }
                }

                // Logged when the loop ends through cancellation. An exception skips this line and
                // is logged below.
                LogUtil.Info("----线程结束------");
            }
            catch (Exception exx)
            {
                LogUtil.Log(exx);
            }
        }
        public void StopRev()
        {
            if (_receiveThread != null)
            {
                try
                {
                    if (_receiveThread.IsAlive)
                    {
                        // Abort can end the thread while it is blocked in Read, and the loop
                        // condition sees Cancel. If Abort throws, the catch waits for the thread
                        // with Join, and finally drops the reference either way.
                        _receiveThread.Abort();
                        cts?.Cancel();
                    }
                }
                catch
                {
                    _receiveThread.Join();
                }
                finally
                {
                    _receiveThread = null;
                }
            }
        }
    }
}
