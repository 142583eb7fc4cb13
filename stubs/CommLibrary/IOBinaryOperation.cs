// Stand-in for the outside CommLibrary: plain binary file helpers the program uses to save and
// load EQ settings (.csft files). Real file IO; failures are reported, not thrown.
using System;
using System.Diagnostics;
using System.IO;

namespace CommLibrary
{
    public static class IOBinaryOperation
    {
        /// <summary>
        /// Writes data to filename, replacing any file there. Returns false when it cannot.
        /// </summary>
        public static bool writeBinaryToFile(string filename, byte[] data)
        {
            try
            {
                File.WriteAllBytes(filename, data ?? new byte[0]);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                Debug.WriteLine("IOBinaryOperation: write failed " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The length of filename in bytes, or 0 when there is no such file.
        /// </summary>
        public static long fileLength(string filename)
        {
            FileInfo info = new FileInfo(filename);
            return info.Exists ? info.Length : 0;
        }

        /// <summary>
        /// Reads the first count bytes of filename. The array has count bytes; any the file
        /// lacks stay zero. A file that cannot be read gives an all-zero array.
        /// </summary>
        public static byte[] readBinaryFile(string filename, int count)
        {
            byte[] data = new byte[Math.Max(count, 0)];
            try
            {
                using (FileStream stream = File.OpenRead(filename))
                {
                    int done = 0;
                    while (done < data.Length)
                    {
                        int n = stream.Read(data, done, data.Length - done);
                        if (n <= 0)
                        {
                            break;
                        }
                        done += n;
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                Debug.WriteLine("IOBinaryOperation: read failed " + ex.Message);
            }
            return data;
        }
    }
}
