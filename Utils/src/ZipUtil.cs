/*
 * Builds zip archives from files with SharpZipLib, extracts archives into a directory, and
 * recognizes zip files by their first two bytes. Each source is stored under its file name alone,
 * so folder structure is not kept. Extraction skips directory entries and any entry whose resolved
 * path falls outside the target directory, and creates parent folders as needed. Data is copied in
 * 4096-byte chunks, writing exactly the count each Read returns.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;

namespace Utils
{
    public static class ZipUtil
    {
        /// <summary>
        /// IsZipFile compares this with the decimal values of a file's first two bytes joined as
        /// text.
        /// </summary>
        public const string ZipFileType = "8075";
        public const string RARFileType = "8297";

        /// <summary>
        /// 压缩文件至同目录下，其中level表示压缩率,level的取值0到9，0仅仅表示存储，不压缩(默认为9)。
        /// </summary>
        public static void ZipFile(string sourceFileName, string zipedFile, int level = 9)
        {
            // A missing source returns silently, and no archive is created.
            if (!File.Exists(sourceFileName))
            {
                return;
            }
            //打开要压缩的文件
            using (FileStream stream = File.OpenRead(sourceFileName))
            {
                string fileName = Path.GetFileName(sourceFileName);
                FileStream ZipFile = File.Create(zipedFile);
                using (ZipOutputStream zipStream = new ZipOutputStream(ZipFile))
                {
                    ZipEntry entry = new ZipEntry(fileName);

                    zipStream.PutNextEntry(entry);
                    zipStream.SetLevel(level);

                    byte[] buffer = new byte[4096];
                    // The loop runs until the bytes read reach the file length. A 10000-byte file
                    // reads 4096, then 4096 (8192), then 1808 (10000). An empty file reads 0 and
                    // skips the loop.
                    int bytesRead = stream.Read(buffer, 0, buffer.Length);
                    zipStream.Write(buffer, 0, bytesRead);
                    while (bytesRead < stream.Length)
                    {
                        int i = stream.Read(buffer, 0, buffer.Length);
                        zipStream.Write(buffer, 0, i);
                        bytesRead += i;
                    }
                    // Finish completes the archive, writing its central directory, which the
                    // archive needs to be read back.
                    zipStream.Finish();
                    zipStream.Close();
                }
            }

        }

        /// <summary>
        /// 压缩文件至同目录下，其中level表示压缩率,level的取值0到9，0仅仅表示存储，不压缩(默认为9)。
        /// </summary>
        public static void ZipFiles(List<string> sourceFiles, string zipedFile, int level = 9)
        {
            // All sources go into one archive. A missing or unreadable source throws from
            // OpenRead, and the remaining files are not added.
            using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipedFile)))
            {
                foreach (string file in sourceFiles)
                {
                    using (FileStream stream = File.OpenRead(file))
                    {
                        string fileName = Path.GetFileName(file);

                        ZipEntry entry = new ZipEntry(fileName);

                        zipStream.PutNextEntry(entry);
                        zipStream.SetLevel(level);

                        byte[] buffer = new byte[4096];
                        int bytesRead = stream.Read(buffer, 0, buffer.Length);
                        zipStream.Write(buffer, 0, bytesRead);
                        while (bytesRead < stream.Length)
                        {
                            int i = stream.Read(buffer, 0, buffer.Length);
                            zipStream.Write(buffer, 0, i);
                            bytesRead += i;
                        }

                    }
                }
                zipStream.Finish();
                zipStream.Close();
            }
        }

        /// <summary>
        /// 解压
        /// </summary>
        public static void UnZipFile(string sourceFilePath, string targetDirectory)
        {
            using (ZipInputStream zipIis = new ZipInputStream(File.OpenRead(sourceFilePath)))
            {
                // Normalized to a full path with exactly one trailing separator, so C:\out matches
                // C:\out\a.txt but not C:\output\a.txt. An empty target means the current
                // directory.
                string rootPath = Path.GetFullPath(string.IsNullOrEmpty(targetDirectory) ? "." : targetDirectory)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                ZipEntry entry;
                while ((entry = zipIis.GetNextEntry()) != null)
                {
                    // Directory entries end in '/'. They are skipped because their folders are
                    // created from the file paths anyway.
                    if (!entry.Name.EndsWith("/"))
                    {
                        string filePath = Path.Combine(targetDirectory, entry.Name);
                        // An entry named ../a.txt under C:\out resolves to C:\a.txt, which does
                        // not start with C:\out\, so it is skipped. The comparison ignores case,
                        // as Windows paths do.
                        if (!Path.GetFullPath(filePath).StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        string fileSavePath = Path.GetDirectoryName(filePath);
                        if (!Directory.Exists(fileSavePath))
                        {
                            Directory.CreateDirectory(fileSavePath);//建立目录
                        }

                        // File.Create overwrites any existing file at that path.
                        using (FileStream tos = File.Create(filePath))
                        {
                            int readCount = 0;
                            byte[] buff = new byte[4096];
                            // Read returns only the bytes of the current entry and returns 0 at
                            // its end, which ends this loop before the next entry is read.
                            while ((readCount = zipIis.Read(buff, 0, buff.Length)) > 0)
                            {
                                tos.Write(buff, 0, readCount);
                            }

                            tos.Close();
                        }


                    }
                }
                zipIis.Close();
            }
        }

        /// <summary>
        /// 通过前面的几个字节来获取是否为压缩文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsZipFile(string filePath)
        {
            string fileClass = string.Empty;

            using (FileStream fs = File.OpenRead(filePath))
            {
                // ReadByte returns -1 at end of file, so a file shorter than two bytes yields text
                // containing "-1".
                int data = fs.ReadByte();

                fileClass = data.ToString();

                data = fs.ReadByte();

                fileClass += data.ToString();
            }
            return fileClass == ZipFileType;
        }
    }
}
