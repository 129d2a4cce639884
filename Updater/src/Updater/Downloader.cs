/*
 * Downloads a list of files one after another with a single WebClient, from a remote base URL into
 * a local directory, keeping the folder structure given by each file name. Start wires the
 * client's events and requests the first file; each successful completion records that file and
 * requests the next one, so the chain runs through the completion events until the queue is empty
 * and DownloadCompleted is raised. A cancel, a transfer error or a name that leads outside the
 * local directory raises Cancelled or DownloadFailed instead, and no further file is requested.
 * Progress is reported as the byte total across all files.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Utils;

namespace Updater
{
    public class Downloader
    {
        /// <summary>
        /// The file name is appended directly, so this URL has to end with a separator.
        /// </summary>
        private string _remoteDirectoryUrl;
        private string _localDirectoryPath;
        private WebClient _webClient;
        private List<AppFile> _targetFiles;
        /// <summary>
        /// A separate copy of the target list, so removing queued entries never changes the
        /// caller's list.
        /// </summary>
        private List<AppFile> _unDownloadFiles;
        private List<AppFile> _downloadedFiles;

        /// <summary>
        /// The file in flight; the completion handler needs it to move it to the downloaded list.
        /// </summary>
        private AppFile _downLoadingFile;
        /// <summary>
        /// Checked before each next file, so a cancel stops the chain even when it arrives between
        /// two downloads.
        /// </summary>
        private bool _isCancelled = false;

        public event DownloadProgressChangedEventHandler ProgressChanged;
        public event EventHandler DownloadCompleted;
        public event DownloadFailedEventHandler DownloadFailed;
        public event EventHandler Cancelled;

        public Downloader(List<AppFile> targetFiles, string remoteDirectoryUrl, string localDirectoryPath)
        {
            _targetFiles = targetFiles;
            _remoteDirectoryUrl = remoteDirectoryUrl;
            _localDirectoryPath = localDirectoryPath;

            _downloadedFiles = new List<AppFile>();
            _unDownloadFiles = new List<AppFile>(_targetFiles);
        }

        public void Start()
        {
            // Start runs once: after the client exists, later calls return without effect.
            if (_webClient != null)
                return;
            _webClient = new WebClient();
            _webClient.DownloadProgressChanged += _webClient_DownloadProgressChanged;
            _webClient.DownloadFileCompleted += _webClient_DownloadFileCompleted;
            DownloadNextFileAsync();
        }

        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public void Cancel()
        {
            _isCancelled = true;
            try
            {
                if (_webClient != null)
                {
                    _webClient.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex, "");
            }
        }

        private void DownloadNextFileAsync()
        {
            if(_isCancelled)
                return;
            // An empty list raises DownloadCompleted at once, synchronously inside Start.
            if (_unDownloadFiles == null || _unDownloadFiles.Count == 0)
            {
                if (DownloadCompleted != null)
                {
                    DownloadCompleted(this, new EventArgs());
                }
                return;
            }
            _downLoadingFile = _unDownloadFiles.First();
            // Removed before the transfer begins, so a file that fails is not tried again.
            _unDownloadFiles.Remove(_downLoadingFile);
            string url = GetUrl(_downLoadingFile);
            string downloadFilePath;
            try
            {
                // A name that leads outside the local directory is reported as a failure and ends
                // the chain before any request is made for it.
                downloadFilePath = GetFilePath(_downLoadingFile);
            }
            catch (InvalidDataException ex)
            {
                if (DownloadFailed != null)
                {
                    DownloadFailed(this, ex);
                }
                return;
            }
            _webClient.DownloadFileAsync(new Uri(url), downloadFilePath);
        }

        private string GetUrl(AppFile appFile)
        {
            string url = _remoteDirectoryUrl + appFile.Name;
            if (appFile.IsZip)
            {
                url += ".zip";
            }
            return url;
        }

        private string GetFilePath(AppFile appFile)
        {
            // Example: local "C:\T" and name "bin/a.dll" with IsZip set give "C:\T\bin\a.dll.zip";
            // GetUrl adds the same ".zip" and keeps the forward slashes.
            string filePath = _localDirectoryPath + "\\" + appFile.Name.Replace("/", "\\");
            if (appFile.IsZip)
            {
                filePath += ".zip";
            }
            if (!IsInsideDirectory(filePath, _localDirectoryPath))
            {
                throw new InvalidDataException("File name leads outside the download directory: " + appFile.Name);
            }
            string directory = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            return filePath;
        }

        private static bool IsInsideDirectory(string path, string directory)
        {
            // The trailing separator keeps a sibling such as "C:\Temp2" from counting as inside
            // "C:\Temp"; GetFullPath resolves "..", so "C:\Temp\..\x" becomes "C:\x" and is
            // rejected, and the comparison ignores case.
            string basePath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private void _webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Only a success continues the chain; a cancel or an error raises one event and leaves
            // the remaining files unrequested.
            if(e.Cancelled)
            {
                if (Cancelled != null)
                    Cancelled(this, e);
            }else if (e.Error != null)
            {
                if (DownloadFailed != null)
                {
                    DownloadFailed(this, e.Error);
                }
            }else
            {
                _downloadedFiles.Add(_downLoadingFile);
                _downLoadingFile = null;
                DownloadNextFileAsync();
            }
        }

        private void _webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Adds the listed FileLength of each finished file to the bytes received for the
            // current one; with finished files of 100 and 200 bytes and 50 bytes received so far,
            // the result is 350.
            DownloadedLength = _downloadedFiles.Sum(f => f.FileLength) + e.BytesReceived;
            if (ProgressChanged != null)
                ProgressChanged(this, this.DownloadedLength);
        }

        public long DownloadedLength { get; private set; }
    }
}
