/*
 * Presents native export DLLs as ExportPluginBase objects, one for each data type a DLL reports.
 * Discovery first loads .NET wrapper assemblies from the startup folder. It then loads each
 * matching native DLL that no wrapper claims, asks it for its data type count and creates one
 * wrapper per index over a single shared library handle. Each wrapper binds the DLL's exported
 * functions to delegates when it is constructed and passes its own index to the native calls. Each
 * wrapper adds a handle reference and releases it in its finaliser.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Talnonex.Utils;
using Talnonex.AccuMarkUtils;
using Talnonex.Properties;
using Talnonex.RegistryKit;
using Talnonex.ConversionInterfaces.DataTypes;

namespace Talnonex.ConversionInterfaces
{
    public class ExportPluginWrapper : ExportPluginBase
    {
        #region delegate definition
        /// <summary>
        /// These native functions return a one-byte bool and write text into the caller's
        /// StringBuilder, up to the given length.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        delegate bool GetDataTypeString(int index, int maxLength, StringBuilder pBuffer);
        [return: MarshalAs(UnmanagedType.I1)]
        delegate bool GetDataTypePattern(int index, int maxLength, StringBuilder pBuffer);
        delegate int GetNumDataTypes();
        delegate IntPtr ExportDataOfType(IntPtr fileList, int importType);
        delegate string GetConverterVersion();
        delegate void ShowStandardDXFOptions(int hwnd);
        #endregion

        #region private fields

        /// <summary>
        /// Shared with the other wrappers of the same DLL when the wrapper is created by discovery.
        /// </summary>
        private LibraryHandle hlib = null;
        /// <summary>
        /// Selects which of the DLL's data types this wrapper serves; it is passed to the native
        /// export and data-type calls.
        /// </summary>
        private int converterIndex = -1;

        private ExportDataOfType fncExportDataOfType;
        private ShowStandardDXFOptions fncShowStandardDXFOptions;
        private GetNumDataTypes fncGetNumDataTypes;
        private GetConverterVersion fncGetConverterVersion;
        private GetDataTypeString fncGetDataTypeString;
        private GetDataTypePattern fncGetDataTypePattern;
        #endregion //private fields

        #region native function calls
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern LibraryHandle LoadLibrary(string lpFileName);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr GetProcAddress(LibraryHandle hModule, string lpProcName);
        #endregion //native function calls

        #region constructor
        private ExportPluginWrapper(string dllName, LibraryHandle lib, int convIndex)
        {
            init(dllName, lib, convIndex);
        }

        /// <summary>
        /// Loads the DLL itself, so this wrapper gets a handle of its own rather than one shared by
        /// discovery.
        /// </summary>
        protected ExportPluginWrapper(string dllName, int convIndex)
        {

            init(dllName, LoadLibrary(dllName), convIndex);

        }

        private void init(string dllName, LibraryHandle lib, int convIndex)
        {
            IntPtr procAddress = System.IntPtr.Zero;
            hlib = lib;
            // Each wrapper holds its own reference on the handle that the wrappers of one DLL share.
            bool referenced = false;
            hlib.DangerousAddRef(ref referenced);
            converterIndex = convIndex;
            UnderLyingDllField = dllName;

            // The reference is added before this throw, so the finaliser still has a reference to
            // release.
            if (hlib.IsInvalid)
            {
                throw new InvalidOperationException(string.Format(Resource.InvalidDllLoading, dllName));
            }
            
            // ExportDataOfType and ShowStandardDXFOptions are optional exports. A missing one
            // leaves its delegate null, and Export reports that case as NotSupportedException.
            procAddress = GetProcAddress(hlib, "ExportDataOfType");
            
            if (procAddress != IntPtr.Zero)
            {
                fncExportDataOfType = Marshal.GetDelegateForFunctionPointer(procAddress, typeof(ExportDataOfType)) as ExportDataOfType;
            }

            procAddress = GetProcAddress(hlib, "ShowStandardDXFOptions");

            if (procAddress != IntPtr.Zero)
            {
                fncShowStandardDXFOptions = Marshal.GetDelegateForFunctionPointer(procAddress, typeof(ShowStandardDXFOptions)) as ShowStandardDXFOptions;
            }

            // The remaining four exports are required: a missing one gives a zero address, which
            // GetDelegateForFunctionPointer rejects with an exception, so construction fails.
            fncGetNumDataTypes          = Marshal.GetDelegateForFunctionPointer(GetProcAddress(hlib, "GetNumDataTypes"), typeof(GetNumDataTypes)) as GetNumDataTypes;
            fncGetConverterVersion      = Marshal.GetDelegateForFunctionPointer(GetProcAddress(hlib, "GetConverterVersion"), typeof(GetConverterVersion)) as GetConverterVersion;
            fncGetDataTypeString        = Marshal.GetDelegateForFunctionPointer(GetProcAddress(hlib, "GetDataTypeString"), typeof(GetDataTypeString)) as GetDataTypeString;
            fncGetDataTypePattern       = Marshal.GetDelegateForFunctionPointer(GetProcAddress(hlib, "GetDataTypePattern"), typeof(GetDataTypePattern)) as GetDataTypePattern;
        }

        /// <summary>
        /// Every wrapper built from one DLL holds the same handle, so each finaliser releases only
        /// its own reference; the handle frees the library when it and the last wrapper are gone.
        /// </summary>
        ~ExportPluginWrapper()
        {
            hlib.DangerousRelease();
        }

        #endregion //constructor

        #region public methods

        public override string UnderlyingDll
        {
            get
            {
                return UnderLyingDllField;
            }
        }
        private string GetDataTypeStr(int index)
        {
            // The buffer capacity of 200 is passed to the native function as its length limit.
            StringBuilder gets = new StringBuilder(200);

            fncGetDataTypeString.Invoke(index, gets.Capacity, gets);
            return gets.ToString();
        }

        private string GetDataTypePtrn(int index)
        {
            StringBuilder gets = new StringBuilder(200);

            fncGetDataTypePattern.Invoke(index, gets.Capacity, gets);
            return gets.ToString();
        }

        /// <summary>
        /// Returns the type string and the pattern joined by '|'; for example, "A" and "B" give
        /// "A|B".
        /// </summary>
        public override string getConversionTypes()
        {
            return GetDataTypeStr(converterIndex) + "|" + GetDataTypePtrn(converterIndex);
        }

        public override ConversionInterfaces.DataTypes._NET_LogReport Export(DataTypes.ConvertFileList fileList)
        {
            if (fncExportDataOfType == null)
            {
                throw new NotSupportedException("Underlying native converter DLL does" +
                            " not support requested operation");
            }

            // The file list is copied into task memory for the call and freed as soon as the
            // native function returns, so the native side must not keep the pointer.
            IntPtr fileListP = Marshal.AllocCoTaskMem(Marshal.SizeOf(fileList));

            Marshal.StructureToPtr(fileList, fileListP, false);

            IntPtr logReportIP = fncExportDataOfType.Invoke(fileListP, converterIndex);
            Marshal.FreeCoTaskMem(fileListP);

            // The returned pointer is read as a _NET_LogReport; this method does not free the
            // native block.
            return (DataTypes._NET_LogReport)Marshal.PtrToStructure(logReportIP, typeof(DataTypes._NET_LogReport));
        }

        /// <summary>
        /// Wrappers backed by a native DLL offer no options, so all three option members throw.
        /// </summary>
        public override void GetOptions()
        {
            throw new InvalidOperationException(Resource.InproperInstance);
        }

        public override UserControl GetGUIOptions()
        {
            throw new InvalidOperationException(Resource.InproperInstance);
        }

        public override string GetGUIName()
        {
            throw new InvalidOperationException(Resource.InproperInstance);
        }

        #endregion //public methods

        #region Static methods

        public static ConversionInterfaces.ExportPluginBase[] getAvailableExporterInstances()
        {
            // Only native DLLs named *_Export.dll are probed; .NET wrappers are included whatever
            // their names.
            ArrayList list = getAvailableInstances("*_Export.dll");
            return list.ToArray(typeof(ExportPluginBase)) as ExportPluginBase[];
        }

        public static ArrayList getAvailableInstances(string dllType)
        {
            Hashtable availableWrappers = getAvailableNetWrappers();
            DirectoryInfo dInfo = new DirectoryInfo(Application.StartupPath);
            FileInfo[] fInfoA = dInfo.GetFiles(dllType);
            ArrayList retList = new ArrayList();

            // Wrapper instances come first, in Hashtable key order, which is not defined; the
            // native wrappers follow.
            retList.AddRange(availableWrappers.Keys);
            GetNumDataTypes numTypesdlg;
            LibraryHandle handle;

            foreach (FileInfo fInfo in fInfoA)
            {
                // The extension is stripped, so Foo_Export.dll gives Foo_Export, and the result is
                // compared in lower case with the DLL names the wrappers report. A wrapper's
                // UnderlyingDll must therefore have no extension for it to claim the file.
                string keysString = fInfo.Name.Replace(fInfo.Extension, string.Empty);

                if (availableWrappers.ContainsValue(keysString.ToLower()))
                {
                    // Found in Available wrapper
                    continue;
                }
                
                // The DLL is loaded by file name alone, not by its full path.
                handle = LoadLibrary(fInfo.Name);

                // A DLL that fails to load is reported on the console and skipped, as a wrapper
                // assembly that fails is in getAvailableNetWrappers.
                if (handle.IsInvalid)
                {
                    Console.WriteLine(string.Format(Resource.InvalidDllLoading, keysString));
                    continue;
                }

                numTypesdlg = Marshal.GetDelegateForFunctionPointer(GetProcAddress(handle, "GetNumDataTypes"), 
                                                            typeof(GetNumDataTypes)) as GetNumDataTypes;

                // A DLL that reports zero types yields no wrappers; otherwise every wrapper for
                // that DLL is built on this one handle.
                int lim = numTypesdlg.Invoke();

                for (int i = 0; i < lim; i++)
                {
                    retList.Add(new ExportPluginWrapper(fInfo.Name, handle, i));
                }
            }//foreach dll file

            return retList;
        }


        /// <summary>
        /// Maps each export plugin object to the lower-case name of the DLL it wraps. In each
        /// *_Wrapper.dll in the startup folder, a type qualifies when it carries exactly one
        /// IsExportPluginAttribute and derives from ExportPluginBase. A qualifying type is created
        /// through its parameterless constructor.
        /// </summary>
        public static Hashtable getAvailableNetWrappers()
        {
            DirectoryInfo dInfo = new DirectoryInfo(Application.StartupPath);
            FileInfo[] fInfoA = dInfo.GetFiles("*_Wrapper.dll");
            Hashtable hashTbl = new Hashtable();
            object[] attr;
            Type[] assemblyType = null;

            foreach (FileInfo fInfo in fInfoA)
            {
                try
                {
                    Assembly asbly = Assembly.LoadFile(fInfo.FullName);
                    assemblyType = asbly.GetTypes();

                    foreach (Type t in assemblyType)
                    {
                        attr = t.GetCustomAttributes(typeof(IsExportPluginAttribute), false);

                        if (attr != null)
                        {
                            if (attr.Length == 1)
                            {
                                if (typeof(ExportPluginBase).IsAssignableFrom(t))
                                {
                                    ConstructorInfo classCon = t.GetConstructor(Type.EmptyTypes);
                                    ExportPluginBase wrapper = classCon.Invoke(null) as ExportPluginBase;

                                    hashTbl.Add(wrapper, wrapper.UnderlyingDll.ToLower());
                                    continue;
                                }
                            }
                        }
                    }
                }
                catch (BadImageFormatException bif)
                { //We have a mix and match of x32 and x64 so some dll names may be attr that would crash the loadfile, so just
                    //ignore it 
                    Console.WriteLine(bif.ToString() + "\\n");
                }
                catch (Exception e)
                {
                    // Any other failure in an assembly is printed, and the loop moves on to the
                    // next file, skipping the remaining types of that assembly.
                    Console.WriteLine(e.ToString() + "\\n");
                }
            }

            return hashTbl;
        }

        #endregion //Static methods
    }
}
