/*
 * Declares the user32 and GDI entry points for drawing into an off-screen bitmap. SetLastError
 * lets Win32Exception read the error code after a failed call.
 */
using System;
using System.Runtime.InteropServices;

namespace Dravenex.Windows.Media
{
    /// <summary>
    /// The GDI calls MetaFileDecoder renders through. Each sets the last Win32 error, which
    /// Win32Exception reports.
    /// </summary>
    internal static class Win32
    {
        /// <summary>
        /// Passing IntPtr.Zero gives the screen's device context, and each context obtained here is
        /// handed back with ReleaseDC.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// Frees a context made by CreateCompatibleDC.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

        /// <summary>
        /// Returns the object that it replaces in the context.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool DeleteObject(IntPtr hgdiobj);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool SetBitmapDimensionEx(IntPtr hbitmap, int width, int height, IntPtr oldSize);
    }
}
