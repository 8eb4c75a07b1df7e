/*
 * Declares IsExportPluginAttribute, a marker attribute allowed once per class, and LibraryHandle,
 * a SafeHandle over a LoadLibrary module handle. The handle counts as invalid when closed or zero,
 * and calls FreeLibrary once its last reference is released.
 */
using System;
using Microsoft.Win32.SafeHandles;

namespace Talnonex.ConversionInterfaces
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class IsExportPluginAttribute : Attribute
    {
        public IsExportPluginAttribute()
        {
        }
    }

    internal class LibraryHandle : System.Runtime.InteropServices.SafeHandle
    {
        #region DLL Functions

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hModule);

        #endregion

        /// <summary>
        /// Starts at zero, and the interop marshaler sets the real handle; ownsHandle true makes
        /// ReleaseHandle run.
        /// </summary>
        public LibraryHandle()
            : base(IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid
        {
            get { return this.IsClosed || this.handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            return FreeLibrary(this.handle);
        }
    }
}
