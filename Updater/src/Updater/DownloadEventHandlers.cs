/*
 * Delegate signatures for reporting a download failure and the download progress.
 */
using System;

namespace Updater
{
    public delegate void DownloadFailedEventHandler(object sender, Exception error);

    public delegate void DownloadProgressChangedEventHandler(object sender, long downloadedLength);
}
