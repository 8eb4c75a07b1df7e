/*
 * Sets the contract that an import plugin meets: descriptive queries, GUI hooks, a file-type test
 * and two import entry points. The list-based Import override sends the file list to ImportOfType,
 * stores the returned log report in pluginResult and returns PluginResult, so callers then read
 * that field.
 */
using System.Windows.Forms;
using Talnonex.ConversionInterfaces.DataTypes;
using Talnonex.ConversionUtility.DataTypes;

namespace Talnonex.ConversionInterfaces
{
    public abstract class ImportPluginBase : ImportCommon
    {
        /// <summary>
        /// Protected so that subclasses can hold the DLL name that their UnderlyingDll property
        /// returns.
        /// </summary>
        protected string UnderLyingDllField;

        public abstract string getConversionTypes();

        public abstract string getConversionExtension();

        public abstract int getSortPriority();

        public abstract void GetOptions();

        public abstract UserControl GetGUIOptions();

        public abstract PluginType PluginTypeDll { get; set; }

        public abstract string GetGUIName();

        public abstract _NET_LogReport Import(string path, string destination);

        public abstract _NET_LogReport ImportOfType(ConvertFileList fileList, DcuCallback dcuCallback);

        public abstract string UnderlyingDll { get; }

        public override ImportResultType Import(ConvertFileList fileList, DcuCallback dcuCallback)
        {
            pluginResult = ImportOfType(fileList, dcuCallback);
            return ImportResultType.PluginResult;
        }

        public abstract bool IsType(string path);
    }
}
