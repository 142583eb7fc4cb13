// Stand-in for the outside CommLibrary: user32 helpers the program uses to hand data to another
// window (WM_COPYDATA style): plain P/Invoke declarations of FindWindow and SendMessage.
using System;
using System.Runtime.InteropServices;

namespace CommLibrary
{
    /// <summary>
    /// Data passed with SendMessage. preWpl and preWph are the low and high command words (the
    /// two halves of dwData on 64-bit Windows), dLength the byte count, hData the bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public int preWpl;
        public int preWph;
        public int dLength;
        public IntPtr hData;
    }

    public static class MessageHelper
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
    }
}
