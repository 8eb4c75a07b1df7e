using System.Windows.Forms;
using Talnonex.ConversionUtility.DataTypes;
using Talnonex.ConversionInterfaces.DataTypes;

namespace Talnonex.ConversionInterfaces
{
    /// <summary>
    /// An abstract class for an EXPORT library plug-in supporting the GUI
    /// for configuring this instance of the plugin.
    /// </summary>
    public abstract class ExportPluginBase
    {
        #region Properties

        /// <summary>
        /// Backing field for the underlying dll.
        /// </summary>
        protected string UnderLyingDllField;

        /// <summary>
        /// underlying means the underlying dll
        /// </summary>
        public abstract string UnderlyingDll { get; }

        #endregion Properties

        /// <summary>
        /// Return the list of conversion types.
        /// </summary>
        /// <returns>Arbitrary string sequence containing the conversion types delimited by '|'.</returns>
        public abstract string getConversionTypes();

        /// <summary>
        /// Get configuration options from persistent storage to populate the
        /// Options object instance.
        /// </summary>
        public abstract void GetOptions();

        /// <summary>
        /// UserControl supporting the GUI for changing options through the exporter options dialog.
        /// </summary>
        /// <returns></returns>
        public abstract UserControl GetGUIOptions();

        /// <summary>
        /// The GUI name for the option pick-list pop-up displayed in the export dialog.
        /// </summary>
        /// <returns></returns>
        public abstract string GetGUIName();

        /// <summary>
        /// Exports every file in fileList and returns one combined report for the whole run.
        /// </summary>
        public abstract _NET_LogReport Export(ConvertFileList fileList);
    }
}
