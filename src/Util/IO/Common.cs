/*
 * Provides file and folder copy, move and delete helpers built on System.IO, plus a class that
 * lists every file and folder path under a root. Copy dispatches on whether the source is a
 * directory, and CopyDir recurses through subfolders. The move helpers reuse CopyDir and then
 * delete the source, and every copy overwrites existing targets. DirectoryFiles walks the tree
 * once in its constructor and keeps the results.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Util.IO
{
    /// <summary>
    /// 文件夹相关
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 复制文件或文件夹：存在则覆盖
        /// </summary>
        public static void Copy(string from, string to)
        {
            if (string.IsNullOrEmpty(from))
            {
                // A null or empty source throws; the destination is not checked here.
                throw new System.Exception("源对象为空!!!");
            }

            var fileInfo = new FileInfo(from);
            // A directory path carries the Directory attribute and is routed to CopyDir; anything
            // else goes to CopyFile.
            if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                CopyDir(from, to);
            }
            else
            {
                CopyFile(from, to);
            }
        }

        /// <summary>
        /// 原始名--覆盖到目标
        /// </summary>
        /// <param name="fromFile">来源文件名</param>
        /// <param name="toFile">目标文件名</param>
        public static void CopyFile(string fromFile, string toFile)
        {
            // A missing source is silently ignored. The destination's parent folder is created
            // first so that File.Copy can write to a new path.
            if (System.IO.File.Exists(fromFile))
            {
                // GetFullPath resolves a relative target against the current directory before its
                // parent folder is taken.
                string directoryName = Path.GetDirectoryName(Path.GetFullPath(toFile));
                if (!System.IO.Directory.Exists(directoryName))
                {
                    System.IO.Directory.CreateDirectory(directoryName);
                }

                System.IO.File.Copy(fromFile, toFile, true);
            }
        }

        /// <summary>
        /// 复制整个文件夹
        /// </summary>
        /// <param name="fromDir">来源文件夹</param>
        /// <param name="toDir">目标文件夹</param>
        public static void CopyDir(string fromDir, string toDir)
        {
            if (!System.IO.Directory.Exists(fromDir))
            {
                return;
            }

            // Files are copied first, then each subfolder recurses under toDir with the same name,
            // so the folder tree is mirrored.
            if (!System.IO.Directory.Exists(toDir))
            {
                System.IO.Directory.CreateDirectory(toDir);
            }

            // 获取文件夹下的所有文件并且复制到移动文件夹下
            string[] files = System.IO.Directory.GetFiles(fromDir);
            foreach (string fromFileName in files)
            {
                string fileName = Path.GetFileName(fromFileName);
                string toFileName = Path.Combine(toDir, fileName);
                // Overwrites same-named files; files already in toDir that are absent from fromDir
                // are left in place.
                System.IO.File.Copy(fromFileName, toFileName, true);
            }

            // 获取文件夹下的所有文件夹并且进行递归
            string[] dirs = System.IO.Directory.GetDirectories(fromDir);
            foreach (string fromDirName in dirs)
            {
                string dirName = Path.GetFileName(fromDirName);
                string toDirName = Path.Combine(toDir, dirName);
                CopyDir(fromDirName, toDirName);
            }
        }

        /// <summary>
        /// 清除删除文件夹文件
        /// </summary>
        /// <param name="fromDir">来源文件夹</param>
        public static void DeleteFolderFiles(string fromDir)
        {
            // Empties the folder but keeps fromDir itself. Each subfolder is emptied before it is
            // deleted, because Directory.Delete without recursion fails on a non-empty folder.
            if (!System.IO.Directory.Exists(fromDir))
            {
                return;
            }

            // 删除所有的文件
            string[] files = System.IO.Directory.GetFiles(fromDir);
            foreach (string file in files)
            {
                System.IO.File.Delete(file);
            }

            // 递归调用所有的文件夹
            string[] dirs = System.IO.Directory.GetDirectories(fromDir);
            foreach (string dir in dirs)
            {
                DeleteFolderFiles(dir);
                System.IO.Directory.Delete(dir);
            }
        }

        /// <summary>
        /// 移动整个文件夹
        /// </summary>
        public static void MoveFolderFiles(string fromDir, string toDir)
        {
            if (!System.IO.Directory.Exists(fromDir))
            {
                return;
            }

            // Copies and then empties the source, so fromDir is left as an empty folder, whereas
            // MoveDir removes it entirely.
            CopyDir(fromDir, toDir);
            DeleteFolderFiles(fromDir);
        }

        /// <summary>
        /// 移动文件
        /// </summary>
        public static void MoveFile(string fromFile, string toFile)
        {
            if (System.IO.File.Exists(fromFile))
            {
                string directoryName = Path.GetDirectoryName(Path.GetFullPath(toFile));
                // CreateDirectory does nothing when the folder already exists. Copying with
                // overwrite and then deleting replaces an existing toFile.
                System.IO.Directory.CreateDirectory(directoryName);
                System.IO.File.Copy(fromFile, toFile, true);
                System.IO.File.Delete(fromFile);
            }
        }

        /// <summary>
        /// 移动文件夹
        /// </summary>
        public static void MoveDir(string fromDir, string toDir)
        {
            if (!System.IO.Directory.Exists(fromDir))
            {
                return;
            }

            CopyDir(fromDir, toDir);
            // After copying, the recursive delete removes fromDir and everything beneath it.
            System.IO.Directory.Delete(fromDir, true);
        }

        /// <summary>
        /// 遍历文件夹
        /// </summary>
        public class DirectoryFiles
        {
            List<string> _AllFiles;
            List<string> _AllDirectories;

            /// <summary>
            /// The walk happens once here; later changes on disk are not reflected in the lists.
            /// </summary>
            public DirectoryFiles(string directory)
            {
                _AllFiles = new List<string>();
                _AllDirectories = new List<string>();
                ProcessDirectory(directory);
            }

            /// <summary>
            /// Each read returns a new array built from the list.
            /// </summary>
            public string[] AllFiles
            {
                get { return _AllFiles.ToArray(); }
            }

            public string[] AllDirectories
            {
                get { return _AllDirectories.ToArray(); }
            }

            private void ProcessDirectory(string targetDirectory)
            {
                // The root becomes the first entry of AllDirectories. Folders are listed
                // depth-first in pre-order, and each folder's files are added before its
                // subfolders are visited.
                _AllDirectories.Add(targetDirectory);
                // Process the list of files found in the directory.
                string[] fileEntries = System.IO.Directory.GetFiles(targetDirectory);
                foreach (string fileName in fileEntries)
                {
                    ProcessFile(fileName);
                }

                // Recurse into subdirectories of this directory.
                string[] subdirectoryEntries = System.IO.Directory.GetDirectories(targetDirectory);
                foreach (string subdirectory in subdirectoryEntries)
                {
                    ProcessDirectory(subdirectory);
                }
            }

            private void ProcessFile(string path)
            {
                _AllFiles.Add(path);
            }
        }
    }
}
