/*
 * Computes a folder's total size in bytes by summing the lengths of its own files and recursing
 * into every subfolder.
 */
using System.IO;

namespace Util.IO
{
    /// <summary>
    /// 文件夹管理器
    /// </summary>
    public static class Directory
    {
        /// <summary>
        /// 返回文件夹大小
        /// </summary>
        /// <param name="folderPath">文件夹路径</param>
        /// <returns>返回的文件夹大小字节</returns>
        public static long DirectorySize(string folderPath)
        {
            // Wraps the path in a DirectoryInfo and defers to the recursive overload.
            return DirectorySize(new DirectoryInfo(folderPath));
        }

        /// <summary>
        /// 返回文件夹大小
        /// </summary>
        /// <param name="d">指定文件夹</param>
        /// <returns>返回的文件大小字节</returns>
        public static long DirectorySize(DirectoryInfo d)
        {
            // 添加文件的大小
            long size = 0;
            // 获取目录中(不包括子目录)的文件
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                // For example, a folder with files of 100 and 200 bytes plus a subfolder holding
                // 50 bytes returns 350.
                size += fi.Length;
            }
            // 添加子目录的大小, 递归调用
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                size += DirectorySize(di);
            }

            return size;
        }
    }
}
