using System;
using System.Runtime.InteropServices;

namespace Dravenex.Windows.Media
{
    /// <summary>
    /// A failed Win32 call. The message names the function and, when asked, the last Win32
    /// error code.
    /// </summary>
    public class Win32Exception : Exception
    {
        public Win32Exception(string message, string function, bool withLastError)
            : base(withLastError
                ? string.Format("{0}: {1} failed, Win32 error {2}", message, function, Marshal.GetLastWin32Error())
                : string.Format("{0}: {1} failed", message, function))
        {
        }
    }
}
