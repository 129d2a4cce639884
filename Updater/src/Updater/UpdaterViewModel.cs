/*
 * Drives one update through its states and exposes State, Error and byte counts to the window as
 * change notifications. StartUpdate closes the target process, reloads the file list and latest
 * release from AppManager, and downloads into Temp\<VersionName> under the updater's own
 * directory. When the download completes, the files are unzipped and copied into the application
 * directory, the temp folder is deleted, the new release info is saved and the application is
 * started. Each step catches its own exceptions and sets State to Failed, which stops the
 * sequence. Setting State to Cancelled or Completed shuts the application down, so those two
 * states end the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Utils.MVVM;
using System.Windows.Controls;
using System.Windows;
using Utils;
using System.IO;

namespace Updater
{
    public class UpdaterViewModel : ObservableObject
    {
        private List<AppFile> _newFiles;
        /// <summary>
        /// Loaded in the constructor so the window has data before an update starts;
        /// StartDownloadNewFiles loads both again.
        /// </summary>
        private AppInfo _latestAppInfo;

        private AppManager _appManager;
        private string _tempDirectory;
        private Downloader _downloader;
        private UpdateState _state;
        private long _totalLength;
        private long _downloadedLength;
        private string _error = string.Empty;

        public UpdaterViewModel(AppManager appManager)
        {
            _appManager = appManager;
            _newFiles = _appManager.GetNewFiles();
            _latestAppInfo = _appManager.GetLatestAppInfo();
        }

        /// <summary>
        /// Each read of the property creates a new RelayCommand.
        /// </summary>
        public ICommand StartUpdateCommand { get {
                return new RelayCommand(StartUpdate);
            } }

        public ICommand CancelCommand { get { return new RelayCommand(Cancel); } }

        public void Cancel()
        {
            // While checking, cancel exits without asking; in any other state it asks first, and
            // answering No leaves the update running.
            if(State == UpdateState.Checking)
            {
                Application.Current.Shutdown();
            }
            else
            {
                MessageBoxResult result = CustomMessageBox.Show(ResourceUtil.GetString("CancelUpdateTip"), MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    State = UpdateState.Cancelled;
                    Application.Current.Shutdown();
                }
            }
        }

        public bool IsChecking {
            get {return State == UpdateState.Checking; }
        }

        public void StartUpdate()
        {
            // The target process is closed before any download starts, so it is already closed by
            // the time its files are replaced.
            AppManager.CloseTargetProcess();

            StartDownloadNewFiles();
        }

        private void StartDownloadNewFiles()
        {
            try
            {
                _newFiles = _appManager.GetNewFiles();
                _latestAppInfo = _appManager.GetLatestAppInfo();
                // The total is the sum of the listed FileLength values, the same figures the
                // Downloader adds up for progress, so DownloadedLength reaches TotalLength when
                // the last file finishes.
                TotalLength = _newFiles.Sum(f => f.FileLength);
                State = UpdateState.Downloading;

                // Example: VersionName "1.2.0" gives "<updater dir>\Temp\1.2.0" locally and
                // RemoteDirectory + "1.2.0/" remotely.
                _tempDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", _latestAppInfo.VersionName);
                if(!Directory.Exists(_tempDirectory))
                    Directory.CreateDirectory(_tempDirectory);
                _downloader = new Downloader(_newFiles, AppManager.RemoteDirectory + _latestAppInfo.VersionName + "/", 
                    _tempDirectory);
                _downloader.DownloadCompleted += _downloader_DownloadCompleted;
                _downloader.DownloadFailed += _downloader_DownloadFailed;
                _downloader.ProgressChanged += _downloader_ProgressChanged;
                _downloader.Cancelled += _downloader_Cancelled;
                _downloader.Start();
            }
            catch (Exception ex)
            {
                // Covers failures before the first request, for example from GetNewFiles or from
                // creating the temp folder.
                LogUtil.Log(ex, "");
                State = UpdateState.Failed;
                Error = ex.ToString();
            }
        }

        void _downloader_ProgressChanged(object sender, long downloadedLength)
        {
            DownloadedLength = downloadedLength;
        }

        void _downloader_Cancelled(object sender, EventArgs e)
        {
            State = UpdateState.Cancelled;
        }

        void _downloader_DownloadFailed(object sender, Exception error)
        {
            LogUtil.Log(error, "");
            State = UpdateState.Failed;
            Error = error.ToString();
        }

        void _downloader_DownloadCompleted(object sender, EventArgs e)
        {
            // A failed unzip or copy stops here: the old version stays recorded and the error shows.
            UnzipFiles();
            // UnzipFiles and ReplaceFiles report failure only through State, so State is checked
            // after each of them.
            if (State == UpdateState.Failed)
                return;
            ReplaceFiles();
            if (State == UpdateState.Failed)
                return;
            // The temp folder is deleted and the new info saved only after every file was copied;
            // a failed delete is only logged.
            ClearTempDirectory();
            SaveNewAppInfo();
            StartApp();
            Application.Current.Shutdown();
        }

        private void SaveNewAppInfo()
        {
            AppManager.SaveLocalAppInfo(_latestAppInfo);
        }

        public void StartApp()
        {
            try
            {
                State = UpdateState.StartingApp;
                AppManager.StartApp();
                // Setting Completed shuts the application down from inside the State setter; if
                // StartApp throws, the exception is only logged and State stays StartingApp.
                State = UpdateState.Completed;
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex, "");
            }
        }

        private void UnzipFiles()
        {
            try
            {
                State = UpdateState.UnzipFiles;

                // A zipped entry "bin/a.dll" lands as Temp\bin/a.dll.zip and is extracted into its
                // own folder, which is where ReplaceFiles later looks for the file under its plain
                // name.
                foreach (AppFile appFile in _newFiles)
                {
                    if (appFile.IsZip)
                    {
                        string filePath = _tempDirectory + "\\" + appFile.Name + ".zip";
                        ZipUtil.UnZipFile(filePath, Path.GetDirectoryName(filePath));
                    }
                }
            }
            catch(Exception ex)
            {
                LogUtil.Log(ex, "");
                State = UpdateState.Failed;
                Error = ex.ToString();
            }
        }

        private void ReplaceFiles()
        {
            try
            {
                State = UpdateState.ReplaceFiles;
                string targetDirectory = AppManager.GetAppDirectory().FullName;
                foreach (AppFile appFile in _newFiles)
                {
                    // Source and target are both checked against their own folders; one bad name
                    // stops the loop as Failed, and files already copied stay in place.
                    string sourceFilePath = _tempDirectory + "\\" + appFile.Name.Replace("/", "\\");
                    string targetFilePath = targetDirectory + "\\" + appFile.Name.Replace("/", "\\");
                    if (!IsInsideDirectory(sourceFilePath, _tempDirectory) || !IsInsideDirectory(targetFilePath, targetDirectory))
                    {
                        throw new InvalidDataException("File name leads outside the application directory: " + appFile.Name);
                    }
                    string directory = Path.GetDirectoryName(targetFilePath);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                    // Existing files in the application directory are overwritten.
                    System.IO.File.Copy(sourceFilePath, targetFilePath, true);
                }
            }
            catch(Exception ex)
            {
                LogUtil.Log(ex, "");
                State = UpdateState.Failed;
                Error = ex.ToString();
            }
        }

        private static bool IsInsideDirectory(string path, string directory)
        {
            // Same rule as in Downloader: the trailing separator rejects sibling folders, and ".."
            // is resolved before the case-insensitive prefix test.
            string basePath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private void ClearTempDirectory()
        {
            try
            {
                Directory.Delete(_tempDirectory, true);
            }
            catch(Exception ex)
            {
                LogUtil.Log(ex, "");
            }
        }

        public string Error
        {
            get
            {
                return _error;
            }

            set
            {
                if (_error != value)
                {
                    _error = value;
                    OnPropertyChanged(() => Error);
                }
            }
        }

        public UpdateState State
        {
            get { return _state; }
            set
            {
                // Setting the same value again does nothing, so notifications and Shutdown are not
                // repeated.
                if(_state != value)
                {
                    _state = value;
                    OnPropertyChanged(() => State);
                    if(value == UpdateState.Cancelled || value == UpdateState.Completed)
                    {
                        // Shutdown is requested before IsChecking is notified.
                        Application.Current.Shutdown();
                    }
                    OnPropertyChanged(() => IsChecking);
                }
            }
        }

        public long TotalLength
        {
            get { return _totalLength; }
            set
            {
                if(_totalLength != value)
                {
                    _totalLength = value;
                    OnPropertyChanged(() => TotalLength);
                }
            }
        }

        public long DownloadedLength
        {
            get { return _downloadedLength; }
            set
            {
                if(_downloadedLength != value)
                {
                    _downloadedLength = value;
                    OnPropertyChanged(() => DownloadedLength);
                }
            }
        }
    }
}
