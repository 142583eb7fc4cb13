/*
 * Builds folder paths under the program directory, creating them as needed. It also lists files by
 * extension and shows open or save dialogs that start in the MainData folder. Every path from
 * CreateDir ends with a separator, so callers can append a file name directly.
 */
using System;
using System.IO;
using System.Linq;

namespace DCS_100.Model
{
    /// <summary>
    /// 程序目录下的数据文件夹, 以及打开/保存文件对话框
    /// </summary>
    public static class MyDirectoryOperator
    {
        /// <summary>
        /// 程序所在目录, 以目录分隔符结尾
        /// </summary>
        public static string BaseDirectory { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        /// <summary>
        /// 在程序目录下创建 (已有则不变) 文件夹, 返回以分隔符结尾的路径
        /// </summary>
        public static string CreateDir(string name)
        {
            // For example, CreateDir("MainData") gives BaseDirectory + "MainData" + the separator.
            return Directory.CreateDirectory(Path.Combine(BaseDirectory, name)).FullName + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// 会议数据文件夹: Data/会议名/类型/
        /// </summary>
        public static string CreateDirOfData(string conferenceName, string type)
        {
            // For conference "A" and type "Vote", this makes Data, A and Vote under the program
            // directory, creating each missing level on the way.
            return CreateDir(Path.Combine("Data", conferenceName, type));
        }

        /// <summary>
        /// 文件夹中指定扩展名的全部文件 (完整路径)
        /// </summary>
        public static string[] GetAllFileName(string dir, string extension)
        {
            // The extension must include its dot, because Path.GetExtension returns text like
            // ".txt". The match ignores case, and subfolders are not searched.
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetExtension(f), extension, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public static string SaveFileDialog(string extension, string fileName)
        {
            return ShowFileDialog(new Microsoft.Win32.SaveFileDialog(), extension, fileName);
        }

        public static string OpenFileDialog(string extension, string fileName)
        {
            return ShowFileDialog(new Microsoft.Win32.OpenFileDialog(), extension, fileName);
        }

        /// <summary>
        /// 在 MainData 文件夹中选择指定扩展名的文件; 取消时返回 null
        /// </summary>
        private static string ShowFileDialog(Microsoft.Win32.FileDialog dialog, string extension, string fileName)
        {
            dialog.FileName = fileName;
            dialog.DefaultExt = extension;
            // The filter pairs a label with a pattern: extension "xml" gives "xml|*.xml". Here the
            // extension is passed without a dot, unlike GetAllFileName.
            dialog.Filter = extension + "|*." + extension;
            // Creating MainData first ensures the dialog opens in a folder that exists.
            dialog.InitialDirectory = CreateDir("MainData");
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
