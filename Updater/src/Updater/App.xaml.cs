/*
 * Starts the updater in one of three modes chosen by the first command-line argument, after
 * initializing the language settings. With "forceupdate" it updates at once if an update is needed
 * and otherwise exits. With "true" it shows the window first, checks on a background thread and
 * then asks the user on the UI thread. With any other argument, or none, it checks on the UI
 * thread and asks before any window appears. In every mode a declined or unneeded update, or an
 * exception during startup, ends the application.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows;
using Utils.MVVM;
using Utils;

namespace Updater
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a static field only in silent mode; it is marked as a background thread so that
        /// a check still running does not keep the process alive after Shutdown.
        /// </summary>
        private static Thread _checkUpdateThread;
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Runs before any window or message box is created, so the language setup is done
            // before the first resource string is shown.
            InitializeLanguage();
            try
            {
                MainWindow mainWindow = new MainWindow();
                this.MainWindow = mainWindow;
                AppManager appManager = new AppManager();
                bool isSilent = false;
                bool isForceUpdate = false;
                // Only the first argument is read, and it is lowercased, so "TRUE" and
                // "ForceUpdate" also match; any other value falls through to the interactive mode.
                if (e.Args != null && e.Args.Length > 0)
                {
                    if (e.Args[0].ToLower() == "true")
                        isSilent = true;
                    else if (e.Args[0].ToLower() == "forceupdate")
                        isForceUpdate = true;
                }
                if (isForceUpdate)
                {
                    if (appManager.IsNeedUpdate())
                    {
                        this.MainWindow = mainWindow;
                        UpdaterViewModel updaterViewModel = new UpdaterViewModel(appManager);
                        mainWindow.DataContext = updaterViewModel;
                        mainWindow.Show();
                        updaterViewModel.StartUpdate();
                    }
                    else
                    {
                        this.Shutdown();
                    }
                }
                else
                {
                    if (isSilent)
                    {
                        this.MainWindow = mainWindow;
                        UpdaterViewModel updaterViewModel = new UpdaterViewModel(appManager);
                        mainWindow.DataContext = updaterViewModel;
                        mainWindow.Show();
                        // IsNeedUpdate runs off the UI thread so the window already shown stays
                        // responsive; every touch of the window, the message box or Shutdown goes
                        // back through Dispatcher.BeginInvoke, because WPF objects belong to the
                        // UI thread.
                        _checkUpdateThread = new Thread(() =>
                        {
                            if (appManager.IsNeedUpdate())
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // The window is hidden while the prompt is up and shown again
                                    // only when the user chooses Yes.
                                    mainWindow.Hide();
                                    MessageBoxResult needUpdateResult = CustomMessageBox.Show(ResourceUtil.GetString("Updater.NeedUpdateTip"), ResourceUtil.GetString("MessageBox.Caption"), MessageBoxButton.YesNo);
                                    if (needUpdateResult == MessageBoxResult.Yes)
                                    {
                                        mainWindow.Show();
                                        updaterViewModel.StartUpdate();
                                    }
                                    else
                                    {
                                        this.Shutdown();
                                    }
                                }));
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    mainWindow.Hide();
                                    CustomMessageBox.Show(ResourceUtil.GetString("Updater.NoUpdateTip"), ResourceUtil.GetString("MessageBox.Caption"), MessageBoxButton.OK);
                                    this.Shutdown();
                                }));
                            }
                        });
                        _checkUpdateThread.IsBackground = true;
                        _checkUpdateThread.Start();
                    }
                    else
                    {
                        // In the default mode the check blocks the UI thread, and the window is
                        // shown only after the user agrees to update.
                        if (appManager.IsNeedUpdate())
                        {
                            MessageBoxResult result = CustomMessageBox.Show(ResourceUtil.GetString("Updater.NeedUpdateTip"), ResourceUtil.GetString("MessageBox.Caption"), MessageBoxButton.YesNo);
                            if (result == MessageBoxResult.Yes)
                            {
                                this.MainWindow = mainWindow;
                                UpdaterViewModel updaterViewModel = new UpdaterViewModel(appManager);
                                mainWindow.DataContext = updaterViewModel;
                                mainWindow.Show();
                                updaterViewModel.StartUpdate();
                            }
                            else
                            {
                                this.Shutdown();
                            }
                        }
                        else
                        {
                            this.Shutdown();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from building the window, the AppManager or the check closes the
                // application instead of leaving it running with no window.
                this.Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }

        /// <summary>
        /// Exceptions are swallowed, so a failed language setup does not stop the updater from
        /// starting.
        /// </summary>
        private void InitializeLanguage()
        {
            try
            {
                SettingsViewModel settingsViewModel = new SettingsViewModel();
                settingsViewModel.Initialize();
            }
            catch(Exception)
            {

            }
        }
    }
}
