/*
 * Reports whether an existing file can be opened for read-write right now, by opening it through
 * the Win32 _lopen call and closing the handle at once.
 */
using System;
using System.Runtime.InteropServices;

namespace DCS_100.Model
{
    public class MyFileOperator
    {
        public static readonly IntPtr HFILE_ERROR = new IntPtr(-1);

        public const int OF_READWRITE = 2;

        public const int OF_SHARE_DENY_NONE = 0x40;

        [DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);


        /// <summary>
        /// Returns false for a blank path, a missing file, or an open that yields HFILE_ERROR (-1),
        /// e.g. when another process holds the file without sharing.
        /// </summary>
        public static bool IsFileAvailable(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            { return false; }

            if (!System.IO.File.Exists(filePath))
            { return false; }

            IntPtr vHandle = _lopen(filePath, OF_READWRITE | OF_SHARE_DENY_NONE);

            if (vHandle == HFILE_ERROR)
            { return false; }

            CloseHandle(vHandle);

            return true;
        }
    }
}
