/*
 * Describes an application release as a version plus a list of files; each file has a size, a hash
 * and a flag marking whether it is served as a .zip.
 */
using System.Collections.Generic;
using System.Windows;

namespace Updater
{
    public class AppFile
    {
        public string Name { get; set; }
        public string MD5 { get; set; }
        public long FileLength { get; set; }
        //压缩的才需要使用IsZip
        public bool IsZip { get; set; }
    }

    public class AppInfo
    {
        public string Name { get; set; }
        public int VersionNumber { get; set; }
        public string VersionName { get; set; }
        public List<AppFile> Files { get; set; }
        public string UpdateLog { get; set; }
    }
}
