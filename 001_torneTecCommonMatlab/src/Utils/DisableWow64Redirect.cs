using System;
using System.Runtime.InteropServices;

namespace torneTec.Common.Matlab.Utils
{
    /// <summary>
    /// Disables the file system redirection of a 32-bit process on a 64-bit Windows until it is disposed.
    /// </summary>
    public sealed class DisableWow64Redirect : IDisposable
    {
        private IntPtr oldValue = IntPtr.Zero;
        private bool disabled;

        /// <summary>
        /// Disables the file system redirection if this is a 32-bit process on a 64-bit operating system.
        /// </summary>
        public DisableWow64Redirect()
        {
            if (Is64BitOperatingSystem() && !Is64BitProcess())
            {
                disabled = Wow64DisableWow64FsRedirection(ref oldValue);
            }
        }

        /// <summary>
        /// Returns true if the operating system is a 64-bit operating system.
        /// </summary>
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Returns true if the current process is a 64-bit process.
        /// </summary>
        public static bool Is64BitProcess()
        {
            return Environment.Is64BitProcess;
        }

        /// <summary>
        /// Restores the file system redirection.
        /// </summary>
        public void Dispose()
        {
            if (disabled)
            {
                Wow64RevertWow64FsRedirection(oldValue);
                disabled = false;
            }
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr oldValue);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr oldValue);
    }
}
