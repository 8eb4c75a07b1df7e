/*
 * Wraps native converter DLLs as import plugins. Each wrapper binds to one converter index inside
 * one DLL and calls its exports through delegates built from GetProcAddress. Discovery first
 * builds the managed wrappers found in *_Wrapper.dll assemblies. It then loads each *_Convert.dll
 * in the startup folder that no managed wrapper names, and creates one wrapper for each data type
 * that DLL reports. All wrappers of one DLL share a single LibraryHandle: each adds a reference in
 * init and releases it in its finalizer.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Talnonex.ConversionInterfaces.DataTypes;
using Talnonex.ConversionUtility.DataTypes;
using Talnonex.Properties;

namespace Talnonex.ConversionInterfaces
{
    /// <summary>
    /// One instance stands for one converter index inside one native DLL, and several instances may
    /// wrap the same DLL.
    /// </summary>
    public class ImportPluginWrapper : ImportPluginBase
    {
        #region function handle delegates

        #region DLL Functions
        // Ordinal 2
        private delegate string GetConverterVersion();

        // Ordinal 8
        [return: MarshalAs(UnmanagedType.I1)]
        private delegate bool GetDataTypePattern(int index, int maxLength,
                                                 StringBuilder pBuffer);

        // Ordinal 7
        [return: MarshalAs(UnmanagedType.I1)]
        private delegate bool GetDataTypeString(int index, int maxLength,
                                                StringBuilder pBuffer);

        // Ordinal 1
        private delegate int GetNumDataTypes();

        // Ordinal 9
        private delegate int GetSortPriority(int index);

        // Ordinal 5
        private delegate IntPtr ImportData(string pFilename,
                                           [MarshalAs(UnmanagedType.LPStr)] string pDestFilename, int importType);

        // Ordinal 6
        private delegate IntPtr ImportDataOfType(IntPtr fileList, int importType, DcuCallback dcuCallback);

        // Ordinal 10
        [return: MarshalAs(UnmanagedType.I1)]
        private delegate bool IsDataType(string pFilename, int importType);

        // Ordinal 11
        private delegate void ShowStandardDXFOptions(int hwnd);

        #endregion

        #endregion

        #region DLL Functions

        /// <summary>
        /// With CharSet.Ansi the ANSI entry point is bound, and the returned module handle is
        /// wrapped in a LibraryHandle that is invalid (zero) when loading failed.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern LibraryHandle LoadLibrary(string lpFileName);

        /// <summary>
        /// Returns IntPtr.Zero when the DLL has no export of that name.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(LibraryHandle hModule, string lpProcName);

        #endregion

        #region Private Members

        /// <summary>
        /// Shared with every other wrapper made from the same LoadLibrary call during discovery.
        /// </summary>
        private LibraryHandle hlib;
        /// <summary>
        /// Selects which of the DLL's data types this wrapper represents, and is passed as the
        /// index or importType argument of each native call that takes one.
        /// </summary>
        private int converterIndex;

        /// <summary>
        /// Delegates for optional exports stay null when the DLL lacks them, and the matching
        /// public method then throws NotSupportedException.
        /// </summary>
        private ImportData fncImportData = null;
        private ImportDataOfType fncImportDataOfType = null;
        private ShowStandardDXFOptions fncShowStandardDXFOptions = null;
        private GetNumDataTypes fncGetNumDataTypes = null;
        private GetConverterVersion fncGetConverterVersion = null;
        private GetDataTypeString fncGetDataTypeString = null;
        private GetDataTypePattern fncGetDataTypePattern = null;
        private GetSortPriority fncGetSortPriority = null;
        private IsDataType fncIsDataType = null;

        private PluginType m_PluginTypeDll;

        #endregion Private Members

        #region Methods

        /// <summary>
        /// Called by both constructors, so construction either binds the required exports or
        /// throws.
        /// </summary>
        private void init(string dllName, LibraryHandle lib, int convIndex)
        {
            hlib = lib;
            // Each wrapper holds its own reference on the handle that the wrappers of one DLL share.
            bool referenced = false;
            hlib.DangerousAddRef(ref referenced);
            converterIndex = convIndex;
            UnderLyingDllField = dllName;

            // A failed LoadLibrary gives an invalid handle, which is reported as
            // InvalidOperationException naming the DLL.
            if (hlib.IsInvalid)
            {
                throw new InvalidOperationException(string.Format(Resource.InvalidDllLoading, dllName));
            }

            // The next four exports are optional: each is bound only when GetProcAddress finds it.
            IntPtr p = GetProcAddress(hlib, "ImportData");

            if (p != IntPtr.Zero)
            {
                fncImportData = Marshal.GetDelegateForFunctionPointer(p, typeof(ImportData)) as ImportData;
            }

            p = GetProcAddress(hlib, "ImportDataOfType");

            if (p != IntPtr.Zero)
            {
                fncImportDataOfType =
                    Marshal.GetDelegateForFunctionPointer(p, typeof(ImportDataOfType)) as ImportDataOfType;
            }
            // DXF In
            p = GetProcAddress(hlib, "ShowStandardDXFOptions");

            if (p != IntPtr.Zero)
            {
                fncShowStandardDXFOptions =
                    Marshal.GetDelegateForFunctionPointer(p, typeof(ShowStandardDXFOptions)) as ShowStandardDXFOptions;
            }

            p = GetProcAddress(hlib, "IsDataType");

            if (p != IntPtr.Zero)
            {
                fncIsDataType = Marshal.GetDelegateForFunctionPointer(p, typeof(IsDataType)) as IsDataType;
            }

            // The remaining five are bound without a check. GetDelegateForFunctionPointer throws
            // ArgumentNullException for IntPtr.Zero, so a DLL lacking any of them cannot be
            // wrapped.
            p = GetProcAddress(hlib, "GetNumDataTypes");

            fncGetNumDataTypes =
                Marshal.GetDelegateForFunctionPointer(p, typeof(GetNumDataTypes)) as GetNumDataTypes;

            p = GetProcAddress(hlib, "GetSortPriority");

            fncGetSortPriority =
                Marshal.GetDelegateForFunctionPointer(p, typeof(GetSortPriority)) as GetSortPriority;


            p = GetProcAddress(hlib, "GetConverterVersion");

            fncGetConverterVersion =
                Marshal.GetDelegateForFunctionPointer(p, typeof(GetConverterVersion)) as GetConverterVersion;

            p = GetProcAddress(hlib, "GetDataTypeString");

            fncGetDataTypeString =
                Marshal.GetDelegateForFunctionPointer(p, typeof(GetDataTypeString)) as GetDataTypeString;

            p = GetProcAddress(hlib, "GetDataTypePattern");

            fncGetDataTypePattern =
                Marshal.GetDelegateForFunctionPointer(p, typeof(GetDataTypePattern)) as GetDataTypePattern;

            // Every wrapper starts as POPATH, and only the PluginTypeDll setter changes it.
            m_PluginTypeDll = PluginType.POPATH;
        }

        /// <summary>
        /// Used by discovery, so that all converters of one DLL reuse the handle from a single
        /// LoadLibrary call.
        /// </summary>
        private ImportPluginWrapper(string dllName, LibraryHandle lib, int convIndex)
        {
            init(dllName, lib, convIndex);
        }

        /// <summary>
        /// For subclasses: this loads the DLL itself and gives the instance its own LibraryHandle.
        /// </summary>
        protected ImportPluginWrapper(string dllName, int convIndex)
        {
            init(dllName, LoadLibrary(dllName), convIndex);
        }

        /// <summary>
        /// Releases only this wrapper's reference on the shared SafeHandle; the handle frees the
        /// library when it and the last wrapper built on it are gone.
        /// </summary>
        ~ImportPluginWrapper()
        {
            hlib.DangerousRelease();
        }

        public override string UnderlyingDll
        {
            get { return UnderLyingDllField; }
        }

        /*
         * Retrieve the indexed data type string
         */

        private string GetDataTypeStr(int index)
        {
            // The capacity is passed as maxLength, which tells the native side how many characters
            // it may write into the buffer.
            StringBuilder str = new StringBuilder(200);

            fncGetDataTypeString(index, str.Capacity, str);

            return str.ToString();
        }

        private int GetSortPriorityIndex(int index)
        {
            return fncGetSortPriority(index);
        }

        /*
         * Retrieve the indexed data type pattern
         * */

        private string GetDataTypePtrn(int index)
        {
            StringBuilder str = new StringBuilder(200);

            fncGetDataTypePattern(index, str.Capacity, str);

            return str.ToString();
        }

        public override string getConversionExtension()
        {
            return GetDataTypePtrn(converterIndex);
        }

        public override int getSortPriority()
        {
            return GetSortPriorityIndex(converterIndex);
        }

        public override string getConversionTypes()
        {
            // Joins description and pattern in the description|pattern form of a file-dialog
            // filter; for example "X files" and "*.x" give "X files|*.x".
            return GetDataTypeStr(converterIndex) + "|" + GetDataTypePtrn(converterIndex);
        }

        //
        // This function is not used by user interface
        // It can be used by a wrapper to pass options
        //
        public override _NET_LogReport ImportOfType(ConvertFileList fileList, DcuCallback dcuCallback)
        {
            // Needs the optional ImportDataOfType export, because only that entry point takes a
            // file list.
            if (fncImportDataOfType == null)
            {
                throw new NotSupportedException(Resource.NotSupportedOperation);
            }

            // The file list is copied into unmanaged memory because the native entry point takes a
            // raw pointer; that memory is freed once the call returns.
            IntPtr p = Marshal.AllocCoTaskMem(Marshal.SizeOf(fileList));

            // fDeleteOld is false because the memory was just allocated and holds no earlier
            // structure to release.
            Marshal.StructureToPtr(fileList, p, false);

            // The callback delegate is marshaled as a function pointer for the length of this
            // call.
            IntPtr logReportIP = fncImportDataOfType(p, converterIndex, dcuCallback);
            // Freed as soon as the native call returns, so the DLL must not keep p after
            // returning.
            Marshal.FreeCoTaskMem(p);

            // Copies the report structure that the returned pointer refers to into a managed
            // value.
            return (_NET_LogReport) Marshal.PtrToStructure(logReportIP, typeof(_NET_LogReport));
        }

        //
        // This function is not used by user interface
        // It can be used by a wrapper to pass options
        public override _NET_LogReport Import(string path, string destination)
        {
            if (fncImportData == null)
            {
                throw new NotSupportedException(Resource.NotSupportedOperation);
            }

            IntPtr ptr = fncImportData(path, destination, converterIndex);

            return (_NET_LogReport) Marshal.PtrToStructure(ptr, typeof(_NET_LogReport));
        }

        public override bool IsType(string path)
        {
            if (fncIsDataType == null)
            {
                throw new NotSupportedException(Resource.NotSupportedOperation);
            }

            // Asks the DLL whether the file matches this wrapper's data type only, not any type
            // the DLL supports.
            return fncIsDataType(path, converterIndex);
        }

        #endregion Methods

        #region Properties

        public override PluginType PluginTypeDll
        {
            get { return m_PluginTypeDll; }
            set { m_PluginTypeDll = value; }
        }

        #endregion

        #region Getters/Setters

        /// <summary>
        /// Native DLL wrappers offer no options dialog, GUI control or GUI name, so these three
        /// members do nothing or return empty values.
        /// </summary>
        public override void GetOptions()
        {
        }

        public override UserControl GetGUIOptions()
        {
            return null;
        }

        public override string GetGUIName()
        {
            return string.Empty;
        }

        #endregion Getters/Setters

        #region Static Methods

        /// <summary>
        /// The cast holds because every element is either a native wrapper or a managed type
        /// checked as assignable to ImportPluginBase.
        /// </summary>
        public static ImportPluginBase[] getAvailableImporterInstances()
        {
            ArrayList imports = getAvailableInstances("*_Convert.dll");
            return (ImportPluginBase[]) imports.ToArray(typeof(ImportPluginBase));
        }

        public static ArrayList getAvailableInstances(string dllType)
        {
            // Managed wrappers are added first, so they come before the native wrappers in the
            // result.
            Hashtable wrapperDict = getAvailableNetWrappers();
            DirectoryInfo dir = new DirectoryInfo(Application.StartupPath);
            FileInfo[] infos = dir.GetFiles(dllType);
            ArrayList imports = new ArrayList();
            imports.AddRange(wrapperDict.Keys);

            foreach (FileInfo info in infos)
            {
                // Strips the extension, for example "Foo_Convert.dll" becomes "Foo_Convert", and
                // the result is then compared in lower case with the managed wrappers'
                // UnderlyingDll values.
                string dllName = info.Name.Replace(info.Extension, string.Empty);

                if (!wrapperDict.ContainsValue(dllName.ToLower()))
                {
                    LibraryHandle hlib = LoadLibrary(info.Name);

                    // A DLL that fails to load is reported in a message box, and the scan goes on
                    // with the next file.
                    if (hlib.IsInvalid)
                        MessageBox.Show(string.Format(Resource.InvalidDllLoading, dllName));
                    else
                    {
                        IntPtr pGetNumDataTypes = GetProcAddress(hlib, "GetNumDataTypes");
                        GetNumDataTypes getNumDataTypes =
                            Marshal.GetDelegateForFunctionPointer(pGetNumDataTypes, typeof(GetNumDataTypes)) as
                                GetNumDataTypes;
                        // The DLL yields one wrapper per data type: a count of 3 gives indices 0,
                        // 1 and 2, all sharing hlib. With 0 no wrapper holds hlib, and the library
                        // is freed when that handle is finalized.
                        int numPlugins = getNumDataTypes();
                        for (int converterIndex = 0; converterIndex < numPlugins; converterIndex++)
                        {
                            imports.Add(new ImportPluginWrapper(info.Name, hlib, converterIndex));
                        }
                    }
                }
            }
            return imports;
        }

        #endregion Static Methods

        /// <summary>
        /// Returns a table whose keys are managed wrapper instances and whose values are their
        /// lowercased UnderlyingDll names, which getAvailableInstances uses to skip native DLLs.
        /// </summary>
        public static Hashtable getAvailableNetWrappers()
        {
            DirectoryInfo dir = new DirectoryInfo(Application.StartupPath);
            FileInfo[] infos = dir.GetFiles("*_Wrapper.dll");
            Hashtable wrapperDict = new Hashtable();
            object[] att = null;
            Type[] types = null;

            // Load usercontrols from wrapper DLL 
            foreach (FileInfo info in infos)
            {
                // Any exception while scanning one assembly abandons that assembly's remaining
                // types, writes the error to the console and moves on to the next file.
                try
                {
                    Assembly dllSpecifics = Assembly.LoadFile(info.FullName);
                    types = dllSpecifics.GetTypes();
                    foreach (Type type in types)
                    {
                        att = type.GetCustomAttributes(typeof(IsImportPluginAttribute), false);

                        // A type qualifies only with exactly one IsImportPluginAttribute and a
                        // base of ImportPluginBase.
                        if (att != null && att.Length == 1 && typeof(ImportPluginBase).IsAssignableFrom(type))
                        {
                            // Needs a public parameterless constructor: otherwise ctor is null,
                            // Invoke throws, and the catch below ends this assembly's scan.
                            System.Reflection.ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
                            ImportPluginBase wrapper = ctor.Invoke(null) as ImportPluginBase;

                            // Keys are wrapper instances, so two wrappers naming the same DLL both
                            // get entries.
                            wrapperDict.Add(wrapper, wrapper.UnderlyingDll.ToLower());
                        }
                    }
                }
                catch (BadImageFormatException e)
                {
                    // File is not a .net assembly and cannot load it
                    Console.WriteLine(e.ToString() + "\\n");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString() + "\\n");
                }
            }

            return wrapperDict;
        }
    }
}
