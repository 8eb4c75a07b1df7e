using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Talnonex.ConversionInterfaces.DataTypes;
using Talnonex.RegistryKit;

namespace Talnonex.ConversionInterfaces
{
    public class ImportMarkerWrapper : ImportMarkerBase
    {
        [DllImport("DotNETCallSupport.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr ImportMarker(String mmdevice, String mmmarker, Int32 importtype, String import_path, String device, String storage);

        public override _NET_LogReport ImportMarkerFile(String markerName, Int32 importType, String importPath, String destinationSD, String destinationSA)
        {
            // The native call returns a pointer to a report that is copied into a managed struct
            // here; the native memory is never released from this side.
            IntPtr report = ImportMarker("c:", markerName, importType, importPath, destinationSD, destinationSA);
            // If the native call returns IntPtr.Zero, PtrToStructure throws.
            return (_NET_LogReport)Marshal.PtrToStructure(report, typeof(_NET_LogReport));
        }

        /// <summary>
        /// Return new instance of Implementation of interface.
        /// </summary>
        /// <returns>Instance of implementation.</returns>
        public static ImportMarkerBase getAvailableMarkerInstances()
        {
            return new ImportMarkerWrapper();
        }

        /// <summary>
        /// MarshallIntPtrToStructArray
        /// Utility function used to obtain an array of ConvertItem data structures - as returned by the DotNETCallSupport.dll.
        /// </summary>
        /// <param name="convertItems">Pointer to the first item.</param>
        /// <param name="length">Number of items.</param>
        /// <returns></returns>
        private static ConvertItem[] MarshallIntPtrToStructArray(IntPtr convertItems, Int32 length)
        {
            ConvertItem item;
            ConvertItem[] Result = new ConvertItem[length];

            IntPtr nextItem = convertItems;
            for (int i = 0; i < length; i++)
            {
                item = (ConvertItem)Marshal.PtrToStructure(nextItem, typeof(ConvertItem));
                Result[i] = item;
                // The address is cast to Int32 before the offset is added, so this only works in a
                // 32-bit process; in a 64-bit process the cast can overflow or cut off the upper
                // half of the address. The items are expected to sit back to back with no gap
                // between them.
                nextItem = (IntPtr)((Int32)nextItem + Marshal.SizeOf(item)); //set next IntPtr to Offset
            }
            return Result;
        }

        /// <summary>
        /// Private constructor prevents outside instantiation without
        /// using the getAvailableMarkerInstances() although DCU itself
        /// is always available to import.
        /// </summary>
        private ImportMarkerWrapper()
        {
        }
    }
}
