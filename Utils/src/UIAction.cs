/*
 * Runs delegates on the WPF application's dispatcher thread, after a delay, or on a dedicated STA
 * thread. Run and RunAsync do nothing when there is no current Application or dispatcher, and they
 * log exceptions instead of throwing them. The delayed variants sleep on their own background
 * thread and then go through Run, so the delayed work still executes on the UI thread.
 */
using System;
using System.Threading;
using System.Windows;

namespace Utils
{
    public class UIAction
    {
        /// <summary>
        /// 异步自定义延迟操作
        /// </summary>
        public static void DelayRun(Action action, int time)
        {
            // time is in milliseconds. A value of 500 makes the new thread sleep half a second
            // before handing the action to Run.
            ThreadStart threadStart = () =>
            {
                Thread.Sleep(time);
                Run(action);
            };
            // A background thread does not keep the process alive, so a delay still pending at
            // shutdown is abandoned.
            Thread dThread = new Thread(threadStart) { IsBackground = true };
            dThread.Start();
        }

        /// <summary>
        /// 异步自定义延迟操作
        /// </summary>
        public static void DelayRunFunction(Func<bool> action, int time)
        {
            ThreadStart threadStart = () =>
            {
                Thread.Sleep(time);
                // The bool the function returns is thrown away, because Run takes only an Action.
                Run(() => { action.Invoke(); });
            };
            Thread dThread = new Thread(threadStart) { IsBackground = true };
            dThread.Start();
        }


        /// <summary>
        /// 在UI线程运行一个操作
        /// </summary>
        public static void Run(Action action)
        {
            try
            {
                if (Application.Current != null && Application.Current.Dispatcher != null)
                {
                    // Already on the UI thread, so the action runs directly. An exception here is
                    // caught by the outer catch.
                    if (Thread.CurrentThread == Application.Current.Dispatcher.Thread)//如果使用UI线程
                    {
                        action.Invoke();
                    }
                    else
                    {
                        // Invoke blocks the calling thread until the action has finished on the UI
                        // thread. Exceptions are logged inside the dispatched delegate, so they
                        // never cross back to the caller.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                action.Invoke();
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Log(ex);
                            }
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }

        /// <summary>
        /// 异步UI线程 
        /// </summary>
        /// <param name="action">实际操作</param>
        /// <param name="continueWith">操作结束后再操作</param>
        public static void RunAsync(Action action, Action continueWith = null)
        {
            try
            {
                if (Application.Current != null && Application.Current.Dispatcher != null)
                {
                    // BeginInvoke queues the work and returns at once, so the action runs only
                    // after the caller's current dispatcher work has been processed.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            action.Invoke();
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Log(ex);
                        }
                        // Also after the action threw, because the exception is caught above.
                        // continueWith is queued as a new operation rather than run inline.
                        if (continueWith != null)//action操作结束后在异步运行continueWith
                        {
                            RunAsync(continueWith);
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }

        /// <summary>
        /// 异步STA线程 Apartment
        /// </summary>
        public static Thread STAAsync(Action action)
        {
            try
            {
                // Exceptions are caught on the new thread itself, because an unhandled exception
                // there would end the process.
                ThreadStart work = () =>
                {
                    try
                    {
                        action.Invoke();
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Log(ex);
                    }
                };
                Thread th = new Thread(work) { IsBackground = true };
                // The apartment state has to be set before Start, and COM components that require
                // an STA need it.
                th.SetApartmentState(ApartmentState.STA);//STA对COM支持
                th.Start();
                return th;
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            // Reached only when the thread could not be created or started. STARun checks for this
            // null before joining.
            return null;
        }

        /// <summary>
        /// 使用STA线程运行一个操作
        /// </summary>
        public static void STARun(Action action)
        {
            try
            {
                Thread th = STAAsync(action);
                if (th != null)
                {
                    // Join blocks until the action ends. Exceptions are logged on the worker
                    // thread, so STARun returns normally either way.
                    th.Join();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
        }
    }
}
