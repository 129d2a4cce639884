/*
 * Fetches a URL's content synchronously with WebClient, either decoding the bytes into a string or
 * writing them to a local file. Neither method catches anything, so network and I/O errors reach
 * the caller.
 */
using System.Net;
using System.Text;

namespace Utils
{
    public class WebClientUtil
    {
        /// <summary>
        /// 取得URL内容(指定编码)
        /// </summary>
        /// <param name="url">网址</param>
        /// <returns>URL返回内容</returns>
        public static string Download(string url)
        {
            // UTF-8 is assumed when no encoding is given.
            return Download(url, Encoding.UTF8);
        }

        public static string Download(string url, Encoding encoding)
        {
            byte[] bytes;
            using (WebClient client = new WebClient())
            {
                // The whole response is held in memory. Only the caller's encoding is used, and
                // any charset the server declares is ignored.
                bytes = client.DownloadData(url);
            }
            return encoding.GetString(bytes);
        }
        /// <summary>
        /// 获取url的内容并以文件形式存储
        /// </summary>
        /// <param name="url"></param>
        /// <param name="localPath"></param>
        public static void DownloadFile(string url, string localPath)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, localPath);
            }
        }
    }
}
