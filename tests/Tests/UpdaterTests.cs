/*
 * Tests the updater against LocalHttpServer. A temporary server folder holds AppInfo.xml and a 2.0
 * subfolder, and AppManager.RemoteDirectory points at the server. AppManager compares that AppInfo
 * with the local one to pick files to fetch. Downloader fetches them into a temporary folder while
 * a one-thread SynchronizationContext is pumped on the test thread until DownloadCompleted or
 * DownloadFailed fires. Each test names its files under a GUID prefix, and Dispose removes the
 * folders, the app folder's AppInfo.xml and the prefixed files.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Updater;
using Utils;
using Xunit;

namespace Tests
{
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// Both folders have GUID names, so each test instance starts with empty ones; Dispose
        /// deletes them recursively.
        /// </summary>
        private readonly string server = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        // Each test's files stand in a folder of their own in the application folder.
        private readonly string prefix = "upd" + Guid.NewGuid().ToString("N") + "/";
        /// <summary>
        /// The real application folder: tests write their files into it under prefix, and Dispose
        /// deletes AppInfo.xml there.
        /// </summary>
        private readonly string appDirectory = AppManager.GetAppDirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(this.server, true);
            Directory.Delete(this.temp, true);
            File.Delete(Path.Combine(this.appDirectory, "AppInfo.xml"));
            if (Directory.Exists(Path.Combine(this.appDirectory, this.prefix)))
            {
                Directory.Delete(Path.Combine(this.appDirectory, this.prefix), true);
            }
        }

        /// <summary>
        /// BitConverter gives upper-case hex pairs joined by dashes; removing the dashes leaves 32
        /// hex characters.
        /// </summary>
        private static string MD5Of(string path)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path))).Replace("-", "");
            }
        }

        /// <summary>
        /// Puts a file of version 2.0 on the server and returns its entry.
        /// </summary>
        private AppFile Serve(string name, string text, bool isZip = false)
        {
            // Files go under server/2.0/, the folder Download hands the Downloader as
            // RemoteDirectory + "2.0/". A prefix such as "upd…/" makes name a path inside a
            // subfolder.
            string path = Path.Combine(this.server, "2.0", this.prefix + name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // MD5 is taken from the plain file, before any zipping. FileLength is the char count,
            // which equals the byte count only for ASCII text like these samples.
            var file = new AppFile { Name = this.prefix + name, MD5 = MD5Of(path), FileLength = text.Length };
            if (isZip)
            {
                // The server then holds only name.zip. The entry keeps its plain name with IsZip
                // set, and FileLength becomes the .zip size.
                ZipUtil.ZipFile(path, path + ".zip");
                File.Delete(path);
                file.IsZip = true;
                file.FileLength = new FileInfo(path + ".zip").Length;
            }
            return file;
        }

        private AppInfo Publish(params AppFile[] files)
        {
            // VersionName "2.0" matches the server subfolder; the AppInfo.xml itself lies at the
            // server root.
            var appInfo = new AppInfo { Name = "TubeMarking", VersionNumber = 2, VersionName = "2.0", Files = files.ToList() };
            File.WriteAllText(Path.Combine(this.server, "AppInfo.xml"), XmlUtil.Serialize(appInfo));
            return appInfo;
        }

        /// <summary>
        /// Runs a Downloader to its end and returns the error it failed with, if any.
        /// </summary>
        private Exception Download(List<AppFile> files, List<long> progress = null)
        {
            // WebClient raises its async events through the SynchronizationContext that is current
            // when the operation starts. So the context is installed before Start and pumped until
            // done; a plain done.Wait() would block the only thread that runs those events.
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                var downloader = new Downloader(files, AppManager.RemoteDirectory + "2.0/", this.temp);
                downloader.DownloadCompleted += (s, e) => done.Set();
                downloader.DownloadFailed += (s, e) => { error = e; done.Set(); };
                // files serves only as the lock object; the lock guards progress if a report
                // arrives on another thread.
                downloader.ProgressChanged += (s, length) => { lock (files) progress?.Add(length); };
                // As on the Updater's dispatcher: WebClient's events reach the Downloader in order, on this thread.
                var context = new OneThreadContext();
                SynchronizationContext previous = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(context);
                try
                {
                    downloader.Start();
                    // The wait gives up after 20000 ms. A failed assert throws here, before error
                    // is returned.
                    Assert.True(context.RunUntil(() => done.IsSet, 20000), "download timed out");
                }
                finally
                {
                    // Restores the earlier context even when the assert throws, so the thread is
                    // not left with a context nobody pumps.
                    SynchronizationContext.SetSynchronizationContext(previous);
                }
            }
            return error;
        }

        /// <summary>
        /// A SynchronizationContext that runs what is posted to it on the thread that pumps it.
        /// </summary>
        private sealed class OneThreadContext : SynchronizationContext
        {
            /// <summary>
            /// Unbounded queue of posted callbacks. Send is not overridden and keeps the base class
            /// behaviour.
            /// </summary>
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                this.queue.Add(() => d(state));
            }

            /// <summary>
            /// Runs queued actions one at a time on the calling thread and checks isDone before
            /// each. It returns false once the deadline passes first, either before waiting or
            /// while TryTake waits for the next action. For example, with 20000 ms and nothing
            /// posted, TryTake waits the whole remaining time and returns false.
            /// </summary>
            public bool RunUntil(Func<bool> isDone, int timeout)
            {
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                while (!isDone())
                {
                    TimeSpan left = deadline - DateTime.UtcNow;
                    // A time left of zero or less is tested first, because TryTake would read a
                    // negative TimeSpan other than -1 ms as an invalid timeout.
                    if (left <= TimeSpan.Zero || !this.queue.TryTake(out Action action, left))
                    {
                        return false;
                    }
                    action();
                }
                return true;
            }
        }

        /// <summary>
        /// The local AppInfo lists no files, yet the test expects same.txt to be skipped, because
        /// an identical copy already lies in the app folder. Only new.txt and zipped.txt must come
        /// back.
        /// </summary>
        [Fact]
        public void UpdatesTheChangedFilesFromTheServer()
        {
            AppFile same = Serve("same.txt", "unchanged");
            Directory.CreateDirectory(Path.Combine(this.appDirectory, this.prefix));
            File.WriteAllText(Path.Combine(this.appDirectory, same.Name), "unchanged");
            AppManager.SaveLocalAppInfo(new AppInfo { VersionNumber = 1, VersionName = "1.0", Files = new List<AppFile>() });
            AppInfo latest = Publish(same, Serve("new.txt", "new file"), Serve("zipped.txt", "zipped file", true));

            using (var http = new LocalHttpServer(this.server))
            {
                AppManager.RemoteDirectory = http.Url;
                var appManager = new AppManager();
                Assert.True(appManager.IsNeedUpdate());
                List<AppFile> newFiles = appManager.GetNewFiles();
                Assert.Equal(new[] { this.prefix + "new.txt", this.prefix + "zipped.txt" }, newFiles.Select(f => f.Name));

                var progress = new List<long>();
                Assert.Null(Download(newFiles, progress));
                // ProgressChanged is expected to report a running byte count, so its largest value
                // must equal the summed FileLength, with zipped.txt counted at its .zip size.
                Assert.Equal(newFiles.Sum(f => f.FileLength), progress.Max());
                ZipUtil.UnZipFile(Path.Combine(this.temp, this.prefix + "zipped.txt.zip"), Path.Combine(this.temp, this.prefix));
                Assert.Equal("new file", File.ReadAllText(Path.Combine(this.temp, this.prefix + "new.txt")));
                Assert.Equal("zipped file", File.ReadAllText(Path.Combine(this.temp, this.prefix + "zipped.txt")));

                // Copying the downloads and saving the version 2 AppInfo stand for installing;
                // afterwards local and remote versions match and no file is new.
                foreach (AppFile file in newFiles)
                {
                    File.Copy(Path.Combine(this.temp, file.Name), Path.Combine(this.appDirectory, file.Name), true);
                }
                AppManager.SaveLocalAppInfo(latest);
                Assert.False(appManager.IsNeedUpdate());
                Assert.Empty(appManager.GetNewFiles());
            }
        }

        [Fact]
        public void AnAppAlreadyUpToDateNeedsNoUpdate()
        {
            // The local AppInfo is the very object just published, so both sides report version 2.
            AppManager.SaveLocalAppInfo(Publish(Serve("a.txt", "a")));

            using (var http = new LocalHttpServer(this.server))
            {
                AppManager.RemoteDirectory = http.Url;
                Assert.False(new AppManager().IsNeedUpdate());
            }
        }

        [Fact]
        public void AFileNameLeadingOutsideTheFolderFailsTheDownload()
        {
            using (var http = new LocalHttpServer(this.server))
            {
                AppManager.RemoteDirectory = http.Url;
                // "../evil.txt" would resolve to a path above the temp folder. The Downloader must
                // report an InvalidDataException through DownloadFailed.
                Exception error = Download(new List<AppFile> { new AppFile { Name = "../evil.txt" } });

                Assert.IsType<InvalidDataException>(error);
            }
        }

        [Fact]
        public void AFileMissingOnTheServerReachesDownloadFailed()
        {
            using (var http = new LocalHttpServer(this.server))
            {
                AppManager.RemoteDirectory = http.Url;
                // The server answers 404, which WebClient reports as a WebException, and the test
                // expects that exception to arrive through DownloadFailed.
                Exception error = Download(new List<AppFile> { new AppFile { Name = "missing.txt" } });

                Assert.IsType<System.Net.WebException>(error);
            }
        }
    }
}
