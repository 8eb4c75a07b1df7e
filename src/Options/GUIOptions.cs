/*
 * Binds the child controls of a WinForms user control to values under HKEY_CURRENT_USER, driven by
 * an XML options file deserialized into OptionsConfig. Init picks the wrapper entry whose name
 * matches the ID given to the constructor and opens its registry key into m_rk. Each regKey entry
 * names a control, found with a recursive Controls.Find. The control's exact runtime type name and
 * the entry's controlType decide how ReadValues, RestoreDefaultValues and SaveValues move data
 * between control and registry, with TransformMappingItem translating between stored and displayed
 * text. LogValues and LogException append to one XML log held in static fields, so all instances
 * share it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using System.Data;
using Talnonex.Utils;
using Talnonex.Options;
using Talnonex.Grid;
using Talnonex.ConversionUtility.DataTypes;
using Talnonex.RegistryKit;
using Talnonex.AccuMarkUtils;
using Talnonex.Properties;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Text;
using System.Drawing;

namespace Talnonex.Options
{
    /// <summary>
    /// Summary description for GUIOptions.
    /// </summary>
    public class GUIOptions : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Recognised values of a regKey entry's controlType. Each constant's text equals its name,
        /// and the config is compared with ordinal, case-sensitive ==, so a differently spelled
        /// entry matches none of the named branches; what happens then depends on the control's
        /// case, and for a ComboBox it reaches the final else branch.
        /// </summary>
        private const string fillCombo = "fillCombo";
        private const string listCombo = "listCombo";
        private const string DataBoundCombo = "DataBoundCombo";
        private const string DataBoundComboText = "DataBoundComboText";
        private const string DataBoundComboIndex = "DataBoundComboIndex";
        private const string listComboWithValues = "listComboWithValues";
        private const string GroupCombo = "GroupCombo";
        private const string GroupRadio = "GroupRadio";
        private const string GroupCheck = "GroupCheck";
        private const string GroupRadioItems = "GroupRadioItems";
        private const string DataGridColRow = "DataGridColRow";
        private const string DataGridColumn = "DataGridColumn";
        private const string DataGridStringArray = "DataGridStringArray";
        private const string ListBoxSelectedStringArray = "ListBoxSelectedStringArray";
        private const string ListBoxUnselectedStringArray = "ListBoxUnselectedStringArray";
        private const string ListBoxStringArray = "ListBoxStringArray";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Raised by SaveChanges just before SaveValues, so subscribers can rewrite control
        /// contents into the form that is to be stored. With no subscriber only SaveValues runs.
        /// </summary>
        public delegate void TransformValuesDelegate();
        public event TransformValuesDelegate TransformValues;

        /// <summary>
        /// The config entry for this control, chosen by name in Init. It stays null with the
        /// constructor without arguments or when no entry matches; then ReadValues,
        /// RestoreDefaultValues and ReadValue return at once and SaveValues writes nothing.
        /// </summary>
        protected OptionsConfigWrapper Wrapper = null;

        /// <summary>
        /// Writable wrapper key opened or created in Init under Wrapper.regPath; it stays null when
        /// regPath is empty or opening fails. LogValues and the direction-aware ComboBox branches
        /// of ReadControlValue assign other keys to it, and such an assignment lasts for the rest
        /// of the loop and for later calls, so later entries without their own path then read
        /// through the replaced key.
        /// </summary>
        private RegistryKey m_rk;
        /// <summary>
        /// Loaded once per process by Config and shared by all instances and subclasses; a failed
        /// load leaves it null, so the next access tries again.
        /// </summary>
        protected static OptionsConfig m_config = null;
        /// <summary>
        /// The log document and its path are static, so all instances append to the same in-memory
        /// document and save it to the same file.
        /// </summary>
        private static XmlDocument m_xmlDoc = null;
        private static string m_filename = null;

        /// <summary>
        /// Scratch elements reused by LogValues and LogException while building one log section;
        /// they only hold the last elements created.
        /// </summary>
        private XmlElement childNode2, childNode;

        private XmlElement rootNode;

        /// <summary>
        /// Document element of the log, refreshed on each xmlDoc access. LogValues and LogException
        /// call xmlDoc before touching root, which is what makes it non-null there.
        /// </summary>
        XmlNode root;
        /// <summary>
        /// Set only in Init when Wrapper.regPath is non-empty; ReadControlValue opens regPath and
        /// direction paths through it.
        /// </summary>
        private RegistryKey rkCurrentUser;

        /// <summary>
        /// Cached on first access, so one process writes a single log file even when several
        /// controls are created.
        /// </summary>
        private static string m_LogFilePath = null;

        /// <summary>
        /// Creates the log document on first use: it makes the folder of filename if needed, writes
        /// a stub file holding only the XML declaration and an OptionTabs root when no file exists,
        /// then loads the file. filename must already be set, which Init does before anything logs.
        /// Later accesses reuse the cached document.
        /// </summary>
        private XmlDocument xmlDoc
        {
            get
            {
                if (m_xmlDoc == null)
                {
                    m_xmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external resources such as DTDs
                    // referenced by the file.
                    m_xmlDoc.XmlResolver = null;
                    String filepath = Path.GetDirectoryName(filename);

                    if (!Directory.Exists(filepath))
                        Directory.CreateDirectory(filepath);

                    if (!File.Exists(filename))
                    {
                        // The writer is closed before Load so the file handle is released when the
                        // document reads the stub back.
                        XmlTextWriter xtw = new XmlTextWriter(filename, Encoding.UTF8);
                        xtw.Formatting = Formatting.Indented;
                        xtw.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                        xtw.WriteStartElement("OptionTabs");
                        xtw.Close();
                        m_xmlDoc.Load(filename);
                    }
                    else
                        m_xmlDoc.Load(filename);
                }

                root = m_xmlDoc.DocumentElement;
                return m_xmlDoc;
            }
        }

        private static string filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        /// <summary>
        /// Built once from DCURegistryItems.LogSaveFolder, a backslash, DCUOptionsLog_,
        /// OtherUtils.GetDateTimeStamp() and .xml; for a folder F and stamp S the path is
        /// F\DCUOptionsLog_S.xml.
        /// </summary>
        public static string LogFilePath
        {
            get
            {
                if (m_LogFilePath == null)
                    m_LogFilePath = DCURegistryItems.LogSaveFolder + @"\" + "DCUOptionsLog_" + OtherUtils.GetDateTimeStamp() + ".xml";

                return m_LogFilePath;
            }
        }

        /// <summary>
        /// The options config.
        /// </summary>
        private static OptionsConfig Config
        {
            // Deserializes, on first access only, the options file whose path
            // DCURegistryItems.GUIOptionsConfigPath holds. An empty path or a path to no file
            // throws with the GUIOptionsConfigPathEmpty or GUIOptionsConfigPathWrong resource
            // text; XmlSerializer errors are not of the caught type and propagate as they are.
            // Because m_config is only set on success, each access after a failure retries the
            // load.
            get
            {
                if (m_config == null)
                {
                    try
                    {
                        string filePath = DCURegistryItems.GUIOptionsConfigPath;
                        if (filePath == "")
                            throw new AccuMarkException(Resource.GUIOptionsConfigPathEmpty);

                        if (!File.Exists(filePath))
                            throw new AccuMarkException(Resource.GUIOptionsConfigPathWrong);

                        using (TextReader textReader = new StreamReader(filePath))
                        {
                            System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(OptionsConfig));
                            m_config = deserializer.Deserialize(textReader) as OptionsConfig;
                            textReader.Close();
                        }
                    }
                    catch (AccuMarkException ex)
                    {
                        throw ex;
                    }
                }

                return m_config;
            }
        }

        /// <summary>
        /// Returns the control itself; subclasses can override it to hand out a different control.
        /// </summary>
        public virtual GUIOptions Export
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Backed by a static field, so setting PluginTypeDll on one instance changes the value
        /// every instance reads.
        /// </summary>
        private static PluginType m_PluginType;
        public PluginType PluginTypeDll
        {
            get { return m_PluginType; }
            set { m_PluginType = value; }
        }

        /// <summary>
        /// Static like the plugin type. It picks the target of entries that have a direction path:
        /// in the export direction an entry's regPathImport is used, in the import direction its
        /// regPathExport; otherwise the wrapper path or the entry's own regPath applies.
        /// </summary>
        private static ConvertDirection m_convertType;
        public ConvertDirection ConvertType
        {
            get { return m_convertType; }
            set { m_convertType = value; }
        }
        /// <summary>
        /// Name of the config entry to use; the public constructors set it before Init, which needs
        /// it for both the registry setup and the Wrapper lookup.
        /// </summary>
        protected string m_WrapperName;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Util

        #region Instance

        /// <summary>
        /// Collects the controls to repartition the translate event to the delegates
        /// </summary>
        protected ArrayList controls;

        /// <summary>
        /// Fixed en-US culture with user overrides disabled, so numbers go to and come from the
        /// registry with a dot as decimal separator whatever the user's locale is.
        /// </summary>
        IFormatProvider enUSFormat = new CultureInfo("en-US", false);

        #endregion

        #region Init

        /// <summary>
        /// Stores the wrapper ID first because Init reads it.
        /// </summary>
        public GUIOptions(PluginType pt, string sWrapperID)
        {
            m_WrapperName = sWrapperID;
            Init(pt);
        }
        /// <summary>
        /// Same as the other public constructor with PluginType.Output.
        /// </summary>
        public GUIOptions(string sWrapperID)
        {
            m_WrapperName = sWrapperID;
            Init(PluginType.Output);
        }

        /// <summary>
        /// Skips Init entirely: no designer setup and no Load hook, no log path, and Wrapper and
        /// the registry keys stay null, so the loading methods return early; a subclass using it
        /// must set up what it needs itself.
        /// </summary>
        protected GUIOptions() { }

        /// <summary>
        /// Runs in a fixed order: the designer setup hooks the Load event, the log path is set
        /// before anything can log, the registry is prepared for preprocessing plug-ins, and only
        /// then is the config read and the wrapper key opened. Exceptions from the preprocessing
        /// check and from loading the config leave the constructor.
        /// </summary>
        private void Init(PluginType pt)
        {
            controls = new ArrayList();

            InitializeComponent();

            filename = LogFilePath;

            if (pt == PluginType.Preprocessing)
            {
                // Only preprocessing plug-ins call AMRegistryKit.InitRegistry; a
                // WrongPathToRegistryConfig status becomes an exception whose text puts the
                // returned message into the WrongPathToInitRegistryConfig resource after
                // XMLUtils.RemoveAutoProtection processes it.
                RegInitResult registryInitializationRes = AMRegistryKit.InitRegistry(m_WrapperName);

                if (registryInitializationRes.RegistryInitializationStatus == InitRegistryStatus.WrongPathToRegistryConfig)
                    throw new AccuMarkException(String.Format(XMLUtils.RemoveAutoProtection(Resource.WrongPathToInitRegistryConfig), registryInitializationRes.RegistryInitializationMessage));
            }

            Wrapper = GetWrapperConfig(m_WrapperName);

            // No matching entry leaves m_rk and rkCurrentUser null and skips the rest of the
            // setup.
            if (Wrapper == null)
                return;

            if (!string.IsNullOrEmpty(Wrapper.regPath))
            {
                rkCurrentUser = Microsoft.Win32.Registry.CurrentUser;
                try
                {
                    // Opened writable so values can be written and deleted through m_rk; a missing
                    // key is created. Any exception here is swallowed and leaves m_rk null, which
                    // later shows up as errors caught and logged per entry in the branches that
                    // use it.
                    m_rk = rkCurrentUser.OpenSubKey(Wrapper.regPath, true);

                    if (m_rk == null)
                        m_rk = rkCurrentUser.CreateSubKey(Wrapper.regPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Linear search of Config.Items for the first entry whose name equals the ID exactly; with
        /// duplicate names the first wins, and no match returns null. Reading Config here is what
        /// first loads the options file.
        /// </summary>
        private OptionsConfigWrapper GetWrapperConfig(string wrapperID)
        {
            if (Config == null)
                return null;

            foreach (OptionsConfigWrapper wrapper in Config.Items)
            {
                if (wrapper.name == wrapperID)
                    return wrapper;
            }

            return null;
        }

        #endregion

        #region Load

        /// <summary>
        /// Writes the current state of each configured control to the registry. Each regKey entry
        /// is handled in its own try block, so a conversion or registry error for one entry is
        /// logged through LogException and the loop goes on with the next. An entry whose control
        /// is not found is skipped, and with several matches only the first found is used.
        /// </summary>
        public void SaveValues()
        {
            Control[] ctls;
            RegistryKey rk;
            RegistryKey rkP;

            if ((Wrapper != null) && (Wrapper.regKey != null))
            {
                foreach (OptionsConfigWrapperRegKey key in Wrapper.regKey) // FIRST LEVEL
                {
                    try
                    {
                        // ctrlName, when set, lets the control be named differently from the
                        // registry value; the search covers nested containers.
                        if (!String.IsNullOrEmpty(key.ctrlName))
                            ctls = Controls.Find(key.ctrlName, true);
                        else
                            ctls = Controls.Find(key.name, true);
                        if (ctls.Length > 0)
                        {
                            // Default target key: in the export direction an entry with
                            // regPathImport writes there, in the import direction one with
                            // regPathExport writes there; otherwise it goes under the wrapper's
                            // regPath. Some control cases below replace rk again with the entry's
                            // own regPath.
                            if ((ConvertType == ConvertDirection.ExportFromAccuMark) && (!String.IsNullOrEmpty(key.regPathImport)))
                                rk = RegistryWorker.CreateNotExistingKey(key.regPathImport, key.name);
                            else if ((ConvertType == ConvertDirection.ImportToAccuMark) && (!String.IsNullOrEmpty(key.regPathExport)))
                                rk = RegistryWorker.CreateNotExistingKey(key.regPathExport, key.name);
                            else
                                rk = RegistryWorker.CreateNotExistingKey(Wrapper.regPath, key.name);

                            #region Switch

                            // Dispatch is on the exact runtime type name, so a control derived
                            // from one of these types, other than the grid type listed, matches no
                            // case and nothing is written for it.
                            switch (ctls[0].GetType().ToString()) // SECOND LEVEL
                            {
                                case "System.Windows.Forms.TextBox":
                                    {
                                        // A non-empty regPath overrides the target chosen above;
                                        // the parallel key gets a copy only when both
                                        // regPathParallel and nameParallel are set.
                                        rkP = null;
                                        if (!String.IsNullOrEmpty(key.regPath))
                                            rk = RegistryWorker.CreateNotExistingKey(key.regPath, key.name);

                                        if (!String.IsNullOrEmpty(key.regPathParallel) && !String.IsNullOrEmpty(key.nameParallel))
                                            rkP = RegistryWorker.CreateNotExistingKey(key.regPathParallel, key.nameParallel);

                                        if (key.regType == "binary")
                                        {
                                            // Binary entries store the text as a 32-bit integer
                                            // turned into bytes by OtherUtils.Int32ToByteArray;
                                            // text that is not an integer throws, and the entry is
                                            // logged without writing.
                                            rk.SetValue(key.name, OtherUtils.Int32ToByteArray(Convert.ToInt32(ctls[0].Text)), RegistryValueKind.Binary);
                                            if (rkP != null)
                                                rkP.SetValue(key.nameParallel, OtherUtils.Int32ToByteArray(Convert.ToInt32(ctls[0].Text)), RegistryValueKind.Binary);
                                        }
                                        else if (key.valueType == "int")
                                        {
                                            // Empty text stores 0. Other text goes through
                                            // Convert.ToInt16, so only values from -32768 to 32767
                                            // are accepted: 40000 throws and the entry is logged
                                            // with nothing written.
                                            if (string.IsNullOrEmpty(ctls[0].Text))
                                            {
                                                rk.SetValue(key.name, 0, RegistryValueKind.DWord);
                                                if (rkP != null)
                                                    rkP.SetValue(key.nameParallel, 0, RegistryValueKind.DWord);
                                            }
                                            else
                                            {
                                                rk.SetValue(key.name, Convert.ToInt16(ctls[0].Text), RegistryValueKind.DWord);
                                                if (rkP != null)
                                                    rkP.SetValue(key.nameParallel, Convert.ToInt16(ctls[0].Text), RegistryValueKind.DWord);
                                            }
                                        }
                                        else
                                        {
                                            // The text is parsed in the current culture and
                                            // written to the registry in en-US form; the box keeps
                                            // its own. For example, under a German locale "2,5" is
                                            // stored as "2.5".
                                            string text = ctls[0].Text;
                                            if (key.valueType == "double")
                                                text = Convert.ToString(Convert.ToDouble(ctls[0].Text), enUSFormat);

                                            rk.SetValue(key.name, text);
                                            if (rkP != null)
                                                rkP.SetValue(key.nameParallel, text);
                                        }
                                    }
                                    break;
                                case "System.Windows.Forms.CheckBox":
                                    {
                                        rkP = null;
                                        if (key.regPath != null)
                                            rk = RegistryWorker.CreateNotExistingKey(key.regPath, key.name);

                                        if (!String.IsNullOrEmpty(key.regPathParallel) && !String.IsNullOrEmpty(key.nameParallel))
                                            rkP = RegistryWorker.CreateNotExistingKey(key.regPathParallel, key.nameParallel);

                                        // The value kind is read from rk, the key written below; a
                                        // value that is not there yet is written as a DWORD.
                                        if ((rk.GetValue(key.name) != null && rk.GetValueKind(key.name) == RegistryValueKind.Binary) || (!String.IsNullOrEmpty(key.regTypeParallel) && (key.regTypeParallel == "binary")))
                                        {
                                            // The binary form keeps the flag in the first of four
                                            // bytes: checked gives 1,0,0,0 and unchecked 0,0,0,0,
                                            // the byte ReadControlValue and LogValues look at.
                                            byte[] arrByte = new byte[4];
                                            arrByte[0] = Convert.ToByte(((CheckBox)ctls[0]).Checked);
                                            rk.SetValue(key.name, arrByte, RegistryValueKind.Binary);
                                            if (rkP != null)
                                                rkP.SetValue(key.nameParallel, arrByte, RegistryValueKind.Binary);
                                        }
                                        else
                                        {
                                            // Otherwise the flag is stored as a DWORD 1 or 0.
                                            rk.SetValue(key.name, Convert.ToInt16(((CheckBox)ctls[0]).Checked), RegistryValueKind.DWord);
                                            if (rkP != null)
                                                rkP.SetValue(key.nameParallel, Convert.ToInt16(((CheckBox)ctls[0]).Checked), RegistryValueKind.DWord);
                                        }
                                    }
                                    break;
                                case "System.Windows.Forms.GroupBox":
                                    {
                                        if (key.controlType == GroupRadio)
                                        {
                                            // The index comes from
                                            // OtherUtils.GetIndexOfCheckedRadioButton, -1 meaning
                                            // none; with none checked the stored value is left as
                                            // it was. ReadControlValue later uses the stored
                                            // number as an index into the group's Controls.
                                            int iSelectedItem = OtherUtils.GetIndexOfCheckedRadioButton((GroupBox)ctls[0]);
                                            if (iSelectedItem != -1)
                                            {
                                                if (key.regType == "binary")
                                                    rk.SetValue(key.name, OtherUtils.Int32ToByteArray(iSelectedItem), RegistryValueKind.Binary);
                                                else
                                                    rk.SetValue(key.name, Convert.ToInt16(iSelectedItem), RegistryValueKind.DWord);
                                            }
                                        }
                                        else if (key.controlType == GroupCheck)
                                        {
                                        }
                                        else if (key.controlType == GroupRadioItems)
                                        {
                                            // Each item names a RadioButton inside the group; its
                                            // Checked state is written under the item's name
                                            // rather than the entry's name, in the same target
                                            // key.
                                            foreach (OptionsConfigWrapperRegKeyItem item in key.item)
                                                rk.SetValue(item.name, ((RadioButton)ctls[0].Controls[item.name]).Checked, RegistryValueKind.DWord);
                                        }
                                    }
                                    break;
                                case "System.Windows.Forms.ComboBox":
                                    {
                                        if (key.controlType == fillCombo)
                                        {
                                            int itemCounter = 0;
                                            // The combo's DataSource is expected to be the
                                            // Display/Value table that ReadControlValue or
                                            // RestoreDefaultControlValue built, one row per item
                                            // in order. Item i takes row i's Value and is written
                                            // to its own value named after the item under the
                                            // wrapper's regPath, ignoring direction paths.
                                            DataTable dt = ((ComboBox)ctls[0]).DataSource as DataTable;
                                            foreach (OptionsConfigWrapperRegKeyItem item in key.item)
                                            {
                                                if (item.name != string.Empty)
                                                {
                                                    rk = RegistryWorker.CreateNotExistingKey(Wrapper.regPath, item.name);
                                                    rk.SetValue(item.name, Convert.ToString(dt.Rows[itemCounter]["Value"]));
                                                }

                                                // The counter advances for items without a name too,
                                                // so positions stay aligned with rows: for items
                                                // named A, empty and C, rows 0 and 2 are written and
                                                // row 1 is skipped.
                                                ++itemCounter;
                                            }
                                        }
                                        else if (key.controlType == listCombo)
                                        { }
                                        else if (key.controlType == DataBoundCombo)
                                        {
                                            // Stores the valueMember column of the selected row,
                                            // the column ReadControlValue later matches on; with
                                            // nothing selected SelectedItem is null, the access
                                            // throws and the entry is logged.
                                            rk.SetValue(key.name, Convert.ToString(((System.Data.DataRowView)((ComboBox)ctls[0]).SelectedItem).Row[key.valueMember]));
                                        }
                                        else if (key.controlType == DataBoundComboText)
                                        {
                                            rk.SetValue(key.name, ((ComboBox)ctls[0]).Text);
                                        }
                                        else if (key.controlType == DataBoundComboIndex)
                                        {
                                            // SelectedIndex is stored as a plain int, -1 when
                                            // nothing is selected.
                                            rk.SetValue(key.name, ((ComboBox)ctls[0]).SelectedIndex);
                                        }
                                        else if (key.controlType == listComboWithValues)
                                        {
                                            // For int values empty text stores 0, otherwise
                                            // SelectedValue is converted with Convert.ToInt16;
                                            // other value types store SelectedValue as a string.
                                            if (key.valueType == "int")
                                            {
                                                if (string.IsNullOrEmpty(ctls[0].Text))
                                                    rk.SetValue(key.name, 0, RegistryValueKind.DWord);
                                                else
                                                    rk.SetValue(key.name, Convert.ToInt16(((ComboBox)ctls[0]).SelectedValue), RegistryValueKind.DWord);
                                            }
                                            else
                                                rk.SetValue(key.name, Convert.ToString(((ComboBox)ctls[0]).SelectedValue));
                                        }
                                        else
                                        {
                                            // The remaining combos store the selected item itself.
                                            // Binary forms convert it to double, int or string
                                            // bytes, falling back to -1.0 or -1 when the selected
                                            // item does not convert to a number.
                                            if (key.regPath != null)
                                                rk = RegistryWorker.CreateNotExistingKey(key.regPath, key.name);

                                            if (key.regType == "binary")
                                            {
                                                byte[] arr;
                                                if (key.valueType == "double")
                                                {
                                                    try
                                                    {
                                                        arr = OtherUtils.DoubleToByteArray(Convert.ToDouble(((ComboBox)ctls[0]).SelectedItem));
                                                    }
                                                    catch
                                                    {
                                                        arr = OtherUtils.DoubleToByteArray(-1.0d);
                                                    }
                                                }
                                                else if (key.valueType == "int")
                                                {
                                                    try
                                                    {
                                                        arr = OtherUtils.Int32ToByteArray(Convert.ToInt32(((ComboBox)ctls[0]).SelectedItem));
                                                    }
                                                    catch
                                                    {
                                                        arr = OtherUtils.Int32ToByteArray(-1);
                                                    }
                                                }
                                                else
                                                    arr = OtherUtils.StringToByteArray(Convert.ToString(((ComboBox)ctls[0]).SelectedItem));

                                                rk.SetValue(key.name, arr, RegistryValueKind.Binary);
                                            }
                                            else
                                            {
                                                // Non-binary values are translated from displayed to
                                                // stored form: with a table that stores Y and
                                                // displays Yes, selecting Yes writes Y; text with no
                                                // mapping is written as shown.
                                                string strValue = TransformMappingItem(key.MappingTable, Convert.ToString(((ComboBox)ctls[0]).SelectedItem), false);
                                                rk.SetValue(key.name, strValue);
                                            }
                                        }
                                    }
                                    break;
                                case "System.Windows.Forms.ListBox":
                                    {
                                        switch (key.controlType)
                                        {
                                            case ListBoxSelectedStringArray:
                                                {
                                                    // The selected items' strings are stored as a
                                                    // REG_MULTI_SZ in the order of SelectedItems.
                                                    ListBox.SelectedObjectCollection selectedItems = ((ListBox)ctls[0]).SelectedItems;
                                                    string[] arrSelectedItems = new string[selectedItems.Count];
                                                    for (int iCounter = 0; iCounter < selectedItems.Count; iCounter++)
                                                        arrSelectedItems[iCounter] = Convert.ToString(selectedItems[iCounter]);

                                                    rk.SetValue(key.name, arrSelectedItems, RegistryValueKind.MultiString);
                                                }
                                                break;
                                            case ListBoxUnselectedStringArray:
                                                {
                                                    ListBox.SelectedObjectCollection selectedItems = ((ListBox)ctls[0]).SelectedItems;
                                                    ListBox.ObjectCollection items = ((ListBox)ctls[0]).Items;

                                                    if (items.Count > 0)
                                                    {
                                                        // The array size is items minus selected, filled
                                                        // with the items not selected: for items A, B, C
                                                        // with B selected the stored value is A and C. An
                                                        // empty list writes nothing, leaving any earlier
                                                        // value in place.
                                                        string[] arrUnselectedItems = new string[items.Count - selectedItems.Count];
                                                        int unselectedItemsCounter = 0;
                                                        for (int iCounter = 0; iCounter < items.Count; iCounter++)
                                                        {
                                                            if (!selectedItems.Contains(items[iCounter]))
                                                                arrUnselectedItems[unselectedItemsCounter++] = Convert.ToString(items[iCounter]);
                                                        }

                                                        rk.SetValue(key.name, arrUnselectedItems, RegistryValueKind.MultiString);
                                                    }
                                                }
                                                break;
                                            case ListBoxStringArray:
                                                {
                                                    ListBox.ObjectCollection items = ((ListBox)ctls[0]).Items;

                                                    if (items.Count > 0)
                                                    {
                                                        // All items are stored whatever the selection; an
                                                        // empty list writes nothing, so an earlier value
                                                        // stays.
                                                        string[] arrUnselectedItems = new string[items.Count];
                                                        for (int iCounter = 0; iCounter < items.Count; iCounter++)
                                                            arrUnselectedItems[iCounter] = Convert.ToString(items[iCounter]);

                                                        rk.SetValue(key.name, arrUnselectedItems, RegistryValueKind.MultiString);
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    break;
                                case "System.Windows.Forms.DataGrid":
                                case "Talnonex.Grid.exDataGridWithRowHeaderText":
                                    {
                                        switch (key.controlType)
                                        {
                                            case DataGridStringArray:
                                                {
                                                    int counter = 0;
                                                    // The grid's DataSource must be a DataSet; only its
                                                    // first table is stored, one multi-string entry per
                                                    // row.
                                                    DataSet ds = ((DataSet)((DataGrid)ctls[0]).DataSource);
                                                    if (ds != null)
                                                    {
                                                        string[] strArray = new string[ds.Tables[0].Rows.Count];
                                                        for (int iCounter = 0; iCounter < ds.Tables[0].Rows.Count; iCounter++)
                                                        {
                                                            string strRetVal = string.Empty;
                                                            string strValue = string.Empty;
                                                            for (int jCounter = 0; jCounter < ds.Tables[0].Columns.Count; jCounter++)
                                                            {
                                                                try
                                                                {
                                                                    // Each cell becomes one field: a non-empty cell that
                                                                    // parses as a number in the current culture is
                                                                    // rewritten in en-US form, anything else is mapped
                                                                    // from displayed to stored. Under a German locale,
                                                                    // cells 2,5 and Yes with a table storing Y for Yes
                                                                    // give the entry 2.5|Y.
                                                                    if (!string.IsNullOrEmpty(ds.Tables[0].Rows[iCounter][jCounter].ToString()))
                                                                        strValue = Convert.ToString(Convert.ToDouble(ds.Tables[0].Rows[iCounter][jCounter].ToString()), enUSFormat);
                                                                    else
                                                                        strValue = TransformMappingItem(key.MappingTable, Convert.ToString(ds.Tables[0].Rows[iCounter][jCounter]), false);
                                                                }
                                                                catch
                                                                {
                                                                    strValue = TransformMappingItem(key.MappingTable, Convert.ToString(ds.Tables[0].Rows[iCounter][jCounter]), false);
                                                                }

                                                                strRetVal += strValue + "|";
                                                            }

                                                            // The trailing separator left by the loop is removed
                                                            // before the row is stored.
                                                            strArray[counter++] = strRetVal.Remove(strRetVal.Length - 1, 1);
                                                        }

                                                        rk.SetValue(key.name, strArray, RegistryValueKind.MultiString);
                                                    }
                                                }
                                                break;
                                            case DataGridColRow:
                                                {
                                                    foreach (OptionsConfigWrapperRegKeyItem row in key.item)
                                                    {
                                                        // Each item addresses one cell of the grid by row
                                                        // and column through the indexer; an empty cell
                                                        // stores 0, and other text is handed to the registry
                                                        // with DWORD kind, so it has to be convertible to a
                                                        // 32-bit number, or the exception stops this entry's
                                                        // remaining items and is logged.
                                                        string str = Convert.ToString(((exDataGridWithRowHeaderText)ctls[0])[row.row, row.column]);
                                                        if (string.IsNullOrEmpty(str))
                                                            rk.SetValue(row.name, 0, RegistryValueKind.DWord);
                                                        else
                                                            rk.SetValue(row.name, str, RegistryValueKind.DWord);
                                                    }
                                                }
                                                break;
                                            case DataGridColumn:
                                                {
                                                    foreach (OptionsConfigWrapperRegKeyItem column in key.item)
                                                    {
                                                        string str = string.Empty;
                                                        string strTemp;
                                                        // Each item stands for one column; its rowsCount
                                                        // cells are joined into one string, an empty cell
                                                        // adding a space and any other cell its mapped
                                                        // stored form. With three rows holding Yes, empty
                                                        // and No and a table storing Y and N, the value is
                                                        // Y, space, N. Cells mapping to more than one
                                                        // character shift the positions ReadControlValue
                                                        // splits by.
                                                        for (int iCounter = 0; iCounter < key.rowsCount; ++iCounter)
                                                        {
                                                            strTemp = Convert.ToString(((exDataGridWithRowHeaderText)ctls[0])[iCounter, column.column]);
                                                            if (string.IsNullOrEmpty(strTemp))
                                                                str += " ";
                                                            else
                                                            {
                                                                str += TransformMappingItem(column.MappingTable, strTemp, false);
                                                            }
                                                        }

                                                        rk.SetValue(column.name, str);
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    break;
                            }

                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged under a SaveValues section; the loop then continues with the next
                        // entry.
                        LogException("SaveValues", ex);
                    }
                }
            }
        }

        /// <summary>
        /// approves all values displayed in GUI are existing in the registry
        /// </summary>
        public virtual void ReadValues()
        {
            // Fills each configured control from the registry; ReadControlValue catches and logs
            // its own errors, so one bad entry does not stop the rest.
            if (Wrapper == null)
                return;

            Control[] ctls;

            foreach (OptionsConfigWrapperRegKey key in Wrapper.regKey)
            {
                if (!String.IsNullOrEmpty(key.ctrlName))
                    ctls = Controls.Find(key.ctrlName, true);
                else
                    ctls = Controls.Find(key.name, true);

                ReadControlValue(ctls, key);
            }
        }

        /// <summary>
        /// Puts the config defaults into each configured control without reading stored values;
        /// with resetValue an entry's stored value is deleted as well.
        /// </summary>
        public virtual void RestoreDefaultValues()
        {
            if (Wrapper == null)
                return;

            Control[] ctls;

            foreach (OptionsConfigWrapperRegKey key in Wrapper.regKey)
            {
                if (!String.IsNullOrEmpty(key.ctrlName))
                    ctls = Controls.Find(key.ctrlName, true);
                else
                    ctls = Controls.Find(key.name, true);

                RestoreDefaultControlValue(ctls, key);
            }
        }

        /// <summary>
        /// Refreshes one control: the name is searched among the child controls and then matched
        /// against both ctrlName and name of the entries, using the first match only. An empty name
        /// does nothing.
        /// </summary>
        public virtual void ReadValue(string ControlName)
        {
            if (Wrapper == null)
                return;

            Control[] ctls;

            if (!String.IsNullOrEmpty(ControlName))
                ctls = Controls.Find(ControlName, true);
            else
                return;

            foreach (OptionsConfigWrapperRegKey key in Wrapper.regKey)
            {
                if ((key.ctrlName == ControlName) || (key.name == ControlName))
                {
                    ReadControlValue(ctls, key);
                    break;
                }
            }
        }

        /// <summary>
        /// Gives TransformValues subscribers the chance to adjust controls before SaveValues writes
        /// them; the event handlers run synchronously before the save.
        /// </summary>
        public void SaveChanges()
        {
            if (TransformValues != null)
            {
                TransformValues();
            }
            SaveValues();
        }

        /// <summary>
        /// LoadOnInit
        /// </summary>
        public virtual void LoadOnInit()
        { }

        /// <summary>
        /// Empty hooks here; they do nothing unless a subclass overrides them.
        /// </summary>
        public virtual void ReConfirmValues()
        { }

        public virtual void CancelChanges()
        { }
        #endregion

        #region LogValues
        /// <summary>
        /// Appends a section named after direction to the log, then one Control element per config
        /// entry, recording the control's type and the value read through m_rk when the control
        /// exists. direction becomes an element name, so it must be a valid XML name. The Load
        /// handler calls it with EnterTab.
        /// </summary>
        public virtual void LogValues(string direction)
        {
            rootNode = xmlDoc.CreateElement(direction);
            root.AppendChild(rootNode);

            childNode = xmlDoc.CreateElement("Wrapper");

            // With no Wrapper the section element is already attached to the document but nothing
            // is saved here; it reaches the file with the next save.
            if (Wrapper == null)
                return;

            childNode.SetAttribute("Name", Wrapper.name);
            rootNode.AppendChild(childNode);

            try
            {
                Control[] ctls;

                foreach (OptionsConfigWrapperRegKey key in Wrapper.regKey) // FIRST LEVEL
                {
                    if (!String.IsNullOrEmpty(key.ctrlName))
                        ctls = Controls.Find(key.ctrlName, true);
                    else
                        ctls = Controls.Find(key.name, true);

                    childNode2 = xmlDoc.CreateElement("Control");
                    childNode.AppendChild(childNode2);
                    childNode2.SetAttribute("Name", key.name);

                    if (ctls.Length > 0)
                    {
                        childNode2.SetAttribute("Type", ctls[0].GetType().ToString()); // SECOND LEVEL
                        // When m_rk lacks the value, m_rk itself is replaced by the key for the
                        // entry's direction or wrapper path, chosen as in SaveValues, and that
                        // replacement is kept for later entries and later calls. A null m_rk
                        // throws here and ends the loop through the catch below.
                        if (OtherUtils.IsNull(m_rk.GetValue(key.name)))
                        {
                            if ((ConvertType == ConvertDirection.ExportFromAccuMark) && (!String.IsNullOrEmpty(key.regPathImport)))
                                m_rk = RegistryWorker.CreateNotExistingKey(key.regPathImport, key.name);
                            else if ((ConvertType == ConvertDirection.ImportToAccuMark) && (!String.IsNullOrEmpty(key.regPathExport)))
                                m_rk = RegistryWorker.CreateNotExistingKey(key.regPathExport, key.name);
                            else
                                m_rk = RegistryWorker.CreateNotExistingKey(Wrapper.regPath, key.name);
                        }

                        // Binary checkbox values are logged as their first byte, so a checked box
                        // shows 1.
                        if ((ctls[0].GetType().ToString() == "System.Windows.Forms.CheckBox") && (m_rk.GetValue(key.name) != null) && (m_rk.GetValueKind(key.name) == RegistryValueKind.Binary)) //special handling for checkboxes saved as binary data
                        {
                            byte[] arrVal = (byte[])m_rk.GetValue(key.name);
                            childNode2.SetAttribute("Value", Convert.ToString(arrVal[0]));
                        }
                        else
                            childNode2.SetAttribute("Value", Convert.ToString(m_rk.GetValue(key.name)));
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops logging of the remaining entries and is recorded in the
                // section instead; the document is still saved afterwards.
                childNode2 = xmlDoc.CreateElement("Exception");
                childNode.AppendChild(childNode2);
                childNode2.SetAttribute("Type", "Log values");
                childNode2.SetAttribute("Name", ex.Message);
                childNode2.SetAttribute("Stack", ex.StackTrace);
            }

            // The whole document is written back each time, replacing the file's content with
            // everything loaded and appended so far in this process.
            xmlDoc.Save(filename);
        }
        #endregion

        #region RestoreDefaultControlValues
        /// <summary>
        /// Shows the defaults from the config entry in its control, without looking at what is
        /// stored. Errors are logged under RestoreDefaultValues. Numeric defaults are parsed with
        /// enUSFormat, so the config writes them with a dot as decimal separator.
        /// </summary>
        private void RestoreDefaultControlValue(Control[] ctls, OptionsConfigWrapperRegKey optionKey)
        {
            try
            {
                if (ctls.Length > 0)
                {
                    // With resetValue, the stored value is removed first, if there is one.
                    if (optionKey.resetValue)
                        m_rk.DeleteValue(optionKey.name, false);

                    DataRow row;

                    string[] arrData;
                    string[] arrDataMember;

                    object value;
                    string strValue;

                    object obj;
                    int iCounter;
                    int jCounter;
                    string strName;

                    DataSet ds;
                    int iRows;
                    int jRows;
                    string strTemp;
                    int i;

                    DataTable dt;
                    DataTable dtUnmapped;

                    switch (ctls[0].GetType().ToString()) // SECOND LEVEL
                    {
                        case "System.Windows.Forms.TextBox":
                            {
                                // A formatString applies to the default parsed as an en-US double
                                // and formatted in the current culture: 2.5 with {0:F2} shows
                                // 2.50, or 2,50 under a German locale. An absent double default
                                // shows 0; other defaults show as written, and an absent one as
                                // empty text.
                                if (optionKey.formatString != null)
                                    ctls[0].Text = string.Format(optionKey.formatString, Convert.ToDouble(optionKey.value, enUSFormat));
                                else
                                {
                                    if (optionKey.valueType == "double")
                                    {
                                        if (!OtherUtils.IsNull(optionKey.value))
                                            ctls[0].Text = Convert.ToDouble(optionKey.value, enUSFormat).ToString();
                                        else
                                            ctls[0].Text = Convert.ToDouble("0.0", enUSFormat).ToString();
                                    }
                                    else
                                    {
                                        if (!OtherUtils.IsNull(optionKey.value))
                                            ctls[0].Text = optionKey.value.ToString();
                                        else
                                            ctls[0].Text = string.Empty;
                                    }
                                }
                            }
                            break;
                        case "System.Windows.Forms.GroupBox":
                            {
                                if (optionKey.controlType == GroupRadio)
                                {
                                    // The default is an index into the group's Controls
                                    // collection, whose order follows the z-order of the children;
                                    // without a default the first child is checked. The GroupCheck
                                    // form does the same for a check box but does not clear the
                                    // others.
                                    if (!OtherUtils.IsNull(optionKey.value))
                                        ((RadioButton)ctls[0].Controls[Convert.ToInt16(optionKey.value)]).Checked = true;
                                    else
                                        ((RadioButton)ctls[0].Controls[0]).Checked = true;
                                }
                                else if (optionKey.controlType == GroupCheck)
                                {
                                    if (!OtherUtils.IsNull(optionKey.value))
                                        ((CheckBox)ctls[0].Controls[Convert.ToInt16(optionKey.value)]).Checked = true;
                                    else
                                        ((CheckBox)ctls[0].Controls[0]).Checked = true;
                                }
                                else if (optionKey.controlType == GroupCombo)
                                {
                                    // The default is a string whose characters feed one combo
                                    // each: item.position picks the character and item.name the
                                    // combo inside the group, so for AB an item at position 1
                                    // selects B. A position past the end throws and the entry is
                                    // logged.
                                    strValue = Convert.ToString(optionKey.value);
                                    if (!string.IsNullOrEmpty(strValue))
                                    {
                                        foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                            ((ComboBox)ctls[0].Controls[item.name]).SelectedItem = Convert.ToString(strValue[item.position]);
                                    }
                                }
                                else if (optionKey.controlType == GroupRadioItems)
                                {
                                    foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                        ((RadioButton)ctls[0].Controls[item.name]).Checked = Convert.ToBoolean(item.value);
                                }
                            }
                            break;
                        case "System.Windows.Forms.CheckBox":
                            {
                                if (!OtherUtils.IsNull(optionKey.value))
                                {
                                    // A default starting with a digit is read as a number, nonzero
                                    // meaning checked; otherwise it must be text Convert.ToBoolean
                                    // accepts, True or False in any case. So 0 unchecks, 2 checks
                                    // and true checks.
                                    if (char.IsDigit(optionKey.value, 0))
                                        ((CheckBox)ctls[0]).Checked = Convert.ToInt32(optionKey.value) != 0;
                                    else
                                        ((CheckBox)ctls[0]).Checked = Convert.ToBoolean(optionKey.value);
                                }
                                else
                                    ((CheckBox)ctls[0]).Checked = false;
                            }
                            break;
                        case "System.Windows.Forms.DataGrid":
                        case "Talnonex.Grid.exDataGridWithRowHeaderText":
                            {
                                if (optionKey.controlType == DataGridStringArray)
                                {
                                    ds = ((DataSet)((DataGrid)ctls[0]).DataSource);
                                    if (ds != null)
                                    {
                                        if (!OtherUtils.IsNull(optionKey.value))
                                        {
                                            ds.Tables[0].Clear();

                                            obj = optionKey.value;

                                            arrData = obj as string[];

                                            if (arrData != null)
                                            {
                                                arrDataMember = null;

                                                for (iCounter = 0; iCounter < arrData.Length; iCounter++)
                                                {
                                                    row = ds.Tables[0].NewRow();
                                                    arrDataMember = arrData[iCounter].Split('|');

                                                    for (jCounter = 0; jCounter < arrDataMember.Length; jCounter++)
                                                    {
                                                        try
                                                        {
                                                            if (!string.IsNullOrEmpty(arrDataMember[jCounter]))
                                                            {
                                                                strName = Convert.ToDouble(arrDataMember[jCounter], enUSFormat).ToString();
                                                                row[jCounter] = TransformMappingItem(optionKey.MappingTable, strName, true);
                                                            }
                                                            else
                                                                row[jCounter] = TransformMappingItem(optionKey.MappingTable, arrDataMember[jCounter], true);
                                                        }
                                                        catch
                                                        {
                                                            row[jCounter] = TransformMappingItem(optionKey.MappingTable, arrDataMember[jCounter], true);
                                                        }
                                                    }

                                                    ds.Tables[0].Rows.Add(row);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The other grid forms clear the first table and add rowsCount
                                    // empty rows, so the row indexes used below exist; an item row
                                    // at or beyond rowsCount throws and is logged.
                                    ds = ((DataSet)((exDataGridWithRowHeaderText)ctls[0]).DataSource);

                                    if (ds == null)
                                        break;

                                    ds.Tables[0].Clear();

                                    for (iRows = 0; iRows < optionKey.rowsCount; ++iRows)
                                    {
                                        row = ds.Tables[0].NewRow();
                                        ds.Tables[0].Rows.Add(row);
                                    }

                                    if (optionKey.controlType == DataGridColRow)
                                    {
                                        foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                        {
                                            value = item.value;
                                            // The default is converted by value type: int to a
                                            // long, double through the current culture and then
                                            // formatString when one is given, anything else placed
                                            // as text.
                                            switch (item.valueType)
                                            {
                                                case "int":
                                                    ds.Tables[0].Rows[item.row][item.column] = Convert.ToInt64(value);
                                                    break;
                                                case "double":
                                                    value = Convert.ToDouble(value);
                                                    if (item.formatString != null)
                                                        ds.Tables[0].Rows[item.row][item.column] = string.Format(item.formatString, value);
                                                    else
                                                        ds.Tables[0].Rows[item.row][item.column] = value;
                                                    break;
                                                default:
                                                    ds.Tables[0].Rows[item.row][item.column] = value;
                                                    break;
                                            }
                                        }
                                    }
                                    else if (optionKey.controlType == DataGridColumn)
                                    {
                                        foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                        {
                                            // Inverse of the DataGridColumn form in SaveValues:
                                            // the character at position j of the default fills row
                                            // j after mapping from stored to displayed, spaces
                                            // leave the cell empty, characters beyond rowsCount
                                            // are ignored and a shorter string leaves later rows
                                            // empty. With three rows, Y, space, N fills Yes,
                                            // nothing, No.
                                            strTemp = Convert.ToString(item.value);
                                            for (jRows = 0; jRows < optionKey.rowsCount; ++jRows)
                                            {
                                                if (jRows < strTemp.Length)
                                                {
                                                    if (strTemp[jRows].ToString() != " ")
                                                    {
                                                        strValue = TransformMappingItem(item.MappingTable, strTemp[jRows].ToString(), true);
                                                        ds.Tables[0].Rows[jRows][item.column] = strValue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "System.Windows.Forms.ComboBox":
                            {
                                if ((optionKey.controlType == fillCombo) || (optionKey.controlType == listComboWithValues))
                                {
                                    i = 0;
                                    // A new Display/Value table gets one row per item: Value is
                                    // the item's default, and Display is taken from the combo's
                                    // current table when the combo already shows a non-empty entry
                                    // at that position, otherwise from item.text.
                                    dt = new System.Data.DataTable();
                                    dt.Columns.Add("Display");
                                    dt.Columns.Add("Value");

                                    dtUnmapped = ((ComboBox)ctls[0]).DataSource as DataTable;
                                    foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                    {
                                        row = dt.NewRow();
                                        row["Value"] = item.value;
                                        if ((((ComboBox)ctls[0]) != null) && (((ComboBox)ctls[0]).Items.Count > i) && (((ComboBox)ctls[0]).Items[i] != null) && (Convert.ToString(((ComboBox)ctls[0]).Items[i]) != string.Empty))
                                        {
                                            row["Display"] = dtUnmapped.Rows[i]["Display"];
                                        }
                                        else if ((item.text != null) && (item.text != string.Empty))
                                        {
                                            row["Display"] = item.text;
                                        }
                                        ++i;
                                        dt.Rows.Add(row);
                                    }
                                    ((ComboBox)ctls[0]).DisplayMember = "Display";
                                    ((ComboBox)ctls[0]).ValueMember = "Value";
                                    ((ComboBox)ctls[0]).DataSource = dt;

                                    // DisplayMember and ValueMember are set before binding so the
                                    // new table shows its Display column and SelectedValue is
                                    // matched against Value; the entry's default then picks the
                                    // row.
                                    if (optionKey.value != null)
                                        ((ComboBox)ctls[0]).SelectedValue = optionKey.value;
                                }
                                else if ((optionKey.controlType == DataBoundCombo) || (optionKey.controlType == DataBoundComboText))
                                {
                                    // FindString finds the first item starting with the text,
                                    // ignoring case, so a default Ab would select About; no match
                                    // gives -1 and clears the selection.
                                    if (optionKey.value != null)
                                        ((ComboBox)ctls[0]).SelectedIndex = ((ComboBox)ctls[0]).FindString(optionKey.value);
                                }
                                else if (optionKey.controlType == DataBoundComboIndex)
                                {
                                    // The default is taken as an item index.
                                    if (optionKey.value != null)
                                        ((ComboBox)ctls[0]).SelectedIndex = Convert.ToInt16(optionKey.value);
                                }
                                else if (optionKey.controlType == listCombo)
                                {
                                    ((ComboBox)ctls[0]).Items.Clear();
                                    // The list is cleared first and refilled with the items'
                                    // texts, so repeated calls do not duplicate entries.
                                    foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                        ((ComboBox)ctls[0]).Items.Add(item.text);
                                }
                                else if (optionKey.regPath != null)
                                {
                                    // A double default is formatted with formatString or {0:F},
                                    // two decimals in the current culture, so 3 becomes 3.00, and
                                    // the item equal to that text is selected.
                                    if (optionKey.valueType == "double")
                                        ((ComboBox)ctls[0]).SelectedItem = string.Format(string.IsNullOrEmpty(optionKey.formatString) ? "{0:F}" : optionKey.formatString, Convert.ToDouble(optionKey.value, enUSFormat));
                                    else
                                        ((ComboBox)ctls[0]).SelectedItem = optionKey.value;
                                }
                                else
                                {
                                    //if the list is empty the optionkey.value will just map on the text field
                                    if (((ComboBox)ctls[0]).Items.Count == 0)
                                    {
                                        ((ComboBox)ctls[0]).Text = optionKey.value;
                                    }
                                    else
                                    {
                                        ((ComboBox)ctls[0]).SelectedItem = TransformMappingItem(optionKey.MappingTable, optionKey.value, true);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogException("RestoreDefaultValues", ex);
            }
        }
        #endregion

        #region ReadValues
        /// <summary>
        /// Forces the applications to fill the controls with the settings stored in the registry
        /// </summary>
        /// <param name="ctls"></param>
        /// <param name="optionKey"></param>
        protected void ReadControlValue(Control[] ctls, OptionsConfigWrapperRegKey optionKey)
        {
            // Stored values win; when a value is missing, the entry's default is shown, mostly by
            // the same rules as RestoreDefaultControlValue. Errors, a null m_rk included, are
            // caught and logged under ReadValues.
            try
            {
                if (ctls.Length > 0)
                {
                    // With resetValue, the stored value is removed, if there is one, so the default
                    // below is always shown.
                    if (optionKey.resetValue)
                        m_rk.DeleteValue(optionKey.name, false);

                    byte[] arr;
                    DataRow row;

                    string[] arrData;
                    string[] arrDataMember;

                    RegistryKey rk;
                    object value;
                    int iVal;

                    string strValue;

                    object obj;
                    int iCounter;
                    int jCounter;
                    string strName;

                    DataSet ds;
                    int iRows;
                    int jRows;
                    string strTemp;
                    int i;

                    DataTable dt;

                    switch (ctls[0].GetType().ToString()) // SECOND LEVEL
                    {
                        case "System.Windows.Forms.TextBox":
                            {
                                // With no regPath the TextBox reads, read-only, from the direction
                                // path when the current direction has one, else from m_rk; a set
                                // regPath is opened read-only and created when missing. OpenSubKey
                                // returns null for a direction key that does not exist, which the
                                // check below treats as a missing value.
                                if (optionKey.regPath == null)
                                {
                                    if ((ConvertType == ConvertDirection.ExportFromAccuMark) && (!String.IsNullOrEmpty(optionKey.regPathImport)))
                                        rk = rkCurrentUser.OpenSubKey(optionKey.regPathImport);
                                    else if ((ConvertType == ConvertDirection.ImportToAccuMark) && (!String.IsNullOrEmpty(optionKey.regPathExport)))
                                        rk = rkCurrentUser.OpenSubKey(optionKey.regPathExport);
                                    else
                                    {
                                        rk = m_rk;
                                    }
                                }
                                else
                                {
                                    rk = rkCurrentUser.OpenSubKey(optionKey.regPath);

                                    if (rk == null)
                                        rk = rkCurrentUser.CreateSubKey(optionKey.regPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                }

                                // A missing value, or a direction key not made yet, shows the
                                // configured default, using the same formatting rules as
                                // RestoreDefaultControlValue.
                                if (rk == null || OtherUtils.IsNull(rk.GetValue(optionKey.name)))
                                {
                                    if (optionKey.formatString != null)
                                        ctls[0].Text = string.Format(optionKey.formatString, Convert.ToDouble(optionKey.value, enUSFormat));
                                    else
                                    {
                                        if (optionKey.valueType == "double")
                                            ctls[0].Text = Convert.ToDouble(optionKey.value, enUSFormat).ToString();
                                        else
                                            ctls[0].Text = optionKey.value ?? string.Empty;
                                    }
                                }
                                else
                                {
                                    if (optionKey.regType == "binary")
                                    {
                                        // Binary values are decoded with
                                        // OtherUtils.ByteArrayToInt32 and shown through
                                        // formatString or the current culture, mirroring how
                                        // SaveValues encodes integers.
                                        arr = (byte[])rk.GetValue(optionKey.name);
                                        iVal = OtherUtils.ByteArrayToInt32(arr);
                                        if (optionKey.formatString != null)
                                            ctls[0].Text = string.Format(optionKey.formatString, Convert.ToDouble(iVal, enUSFormat));
                                        else
                                        {
                                            if (optionKey.valueType == "double")
                                                ctls[0].Text = Convert.ToDouble(iVal, enUSFormat).ToString();
                                            else
                                                ctls[0].Text = Convert.ToString(iVal);
                                        }
                                    }
                                    else
                                    {
                                        // SaveValues writes doubles in en-US form, so they are
                                        // parsed with enUSFormat and shown in the current culture:
                                        // stored 2.5 appears as 2,5 under a German locale.
                                        if (optionKey.formatString != null)
                                            ctls[0].Text = string.Format(optionKey.formatString, Convert.ToDouble(rk.GetValue(optionKey.name), enUSFormat));
                                        else
                                        {

                                            if (optionKey.valueType == "double")
                                                ctls[0].Text = Convert.ToDouble(rk.GetValue(optionKey.name), enUSFormat).ToString();
                                            else
                                                ctls[0].Text = Convert.ToString(rk.GetValue(optionKey.name));
                                        }
                                    }
                                }
                            }
                            break;
                        case "System.Windows.Forms.GroupBox":
                            {
                                if (optionKey.controlType == GroupRadio)
                                {
                                    // The stored number, or the default when missing, is an index
                                    // into the group's Controls; binary values are decoded from
                                    // bytes first.
                                    if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                        ((RadioButton)ctls[0].Controls[Convert.ToInt16(optionKey.value)]).Checked = true;
                                    else
                                    {
                                        if (optionKey.regType == "binary")
                                        {
                                            arr = (byte[])m_rk.GetValue(optionKey.name);
                                            ((RadioButton)ctls[0].Controls[OtherUtils.ByteArrayToInt32(arr)]).Checked = true;
                                        }
                                        else
                                            ((RadioButton)ctls[0].Controls[Convert.ToInt16(m_rk.GetValue(optionKey.name))]).Checked = true;
                                    }
                                }
                                else if (optionKey.controlType == GroupCheck)
                                {
                                    // Like GroupRadio but for a check box, without decoding binary
                                    // values and without clearing the other boxes.
                                    if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                        ((CheckBox)ctls[0].Controls[Convert.ToInt16(optionKey.value)]).Checked = true;
                                    else
                                        ((CheckBox)ctls[0].Controls[Convert.ToInt16(m_rk.GetValue(optionKey.name))]).Checked = true;
                                }
                                else if (optionKey.controlType == GroupCombo)
                                {
                                    // A missing value converts to an empty string and leaves the
                                    // combos untouched; otherwise each item's combo gets the
                                    // character at its position.
                                    strValue = Convert.ToString(m_rk.GetValue(optionKey.name));
                                    if (strValue != "")
                                    {
                                        foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                            ((ComboBox)ctls[0].Controls[item.name]).SelectedItem = Convert.ToString(strValue[item.position]);
                                    }
                                }
                                else if (optionKey.controlType == GroupRadioItems)
                                {
                                    foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                    {
                                        // Each radio button is read from its own value named after
                                        // the item; missing means unchecked, and a stored DWORD
                                        // converts to checked when nonzero.
                                        if (OtherUtils.IsNull(m_rk.GetValue(item.name)))
                                            ((RadioButton)ctls[0].Controls[item.name]).Checked = false;
                                        else
                                            ((RadioButton)ctls[0].Controls[item.name]).Checked = Convert.ToBoolean(m_rk.GetValue(item.name));
                                    }
                                }
                            }
                            break;
                        case "System.Windows.Forms.ListBox":
                            {
                                switch (optionKey.controlType)
                                {
                                    case ListBoxSelectedStringArray:
                                        {
                                            // Stored strings are added to the selection; a missing
                                            // value leaves the selection as it is.
                                            if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                                break;

                                            obj = m_rk.GetValue(optionKey.name);
                                            arrData = obj as string[];
                                            if (arrData != null)
                                            {
                                                for (iCounter = 0; iCounter < arrData.Length; iCounter++)
                                                    ((ListBox)ctls[0]).SelectedItems.Add(arrData[iCounter]);
                                            }
                                        }
                                        break;
                                    case ListBoxUnselectedStringArray:
                                        {
                                            // All items are selected first and the stored ones
                                            // then deselected, the inverse of SaveValues: items A,
                                            // B, C with A and C stored leave B selected. A missing
                                            // value leaves everything selected.
                                            for (iCounter = 0; iCounter < ((ListBox)ctls[0]).Items.Count; iCounter++)
                                                ((ListBox)ctls[0]).SelectedItems.Add(((ListBox)ctls[0]).Items[iCounter]);

                                            if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                                break;

                                            obj = m_rk.GetValue(optionKey.name);
                                            arrData = obj as string[];
                                            if (arrData != null)
                                            {
                                                for (iCounter = 0; iCounter < arrData.Length; iCounter++)
                                                    ((ListBox)ctls[0]).SelectedItems.Remove(arrData[iCounter]);
                                            }
                                        }
                                        break;
                                    case ListBoxStringArray:
                                        {
                                            if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                                break;

                                            // Stored strings are appended to the existing items
                                            // without clearing them first.
                                            obj = m_rk.GetValue(optionKey.name);
                                            arrData = obj as string[];
                                            if (arrData != null)
                                            {
                                                for (iCounter = 0; iCounter < arrData.Length; iCounter++)
                                                    ((ListBox)ctls[0]).Items.Add(arrData[iCounter]);
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                        case "System.Windows.Forms.CheckBox":
                            {
                                //Workaround for sub-keys
                                if (optionKey.regPath == null)
                                {
                                    // With no regPath the wrapper key is used; otherwise the
                                    // entry's regPath is opened writable and created if missing.
                                    rk = m_rk;
                                }
                                else
                                {
                                    rk = rkCurrentUser.OpenSubKey(optionKey.regPath, true);

                                    if (rk == null)
                                        rk = rkCurrentUser.CreateSubKey(optionKey.regPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                }

                                // A default whose first character is a digit is read as a number,
                                // as RestoreDefaultControlValue reads it.
                                if (OtherUtils.IsNull(rk.GetValue(optionKey.name)))
                                    ((CheckBox)ctls[0]).Checked = (!OtherUtils.IsNull(optionKey.value) && char.IsDigit(optionKey.value, 0)) ? Convert.ToInt32(optionKey.value) != 0 : Convert.ToBoolean(optionKey.value);
                                else
                                {
                                    // A binary value is read through its first byte, nonzero
                                    // meaning checked, matching the four-byte form SaveValues
                                    // writes; other values go through Convert.ToBoolean, where a
                                    // DWORD 0 is false and anything else true. A missing value
                                    // with a null default gives false, since Convert.ToBoolean of
                                    // a null string is false.
                                    if (rk.GetValueKind(optionKey.name) == RegistryValueKind.Binary)
                                    {
                                        arr = (byte[])rk.GetValue(optionKey.name);
                                        ((CheckBox)ctls[0]).Checked = Convert.ToBoolean(arr[0]);
                                    }
                                    else
                                        ((CheckBox)ctls[0]).Checked = Convert.ToBoolean(rk.GetValue(optionKey.name));
                                }
                            }
                            break;
                        case "System.Windows.Forms.DataGrid":
                        case "Talnonex.Grid.exDataGridWithRowHeaderText":
                            {
                                switch (optionKey.controlType)
                                {
                                    case DataGridStringArray:
                                        {
                                            // The stored REG_MULTI_SZ comes back as a string array
                                            // and each entry is split on | into the row's columns.
                                            // Non-empty parts are parsed as en-US numbers, shown
                                            // in the current culture and then mapped from stored
                                            // to displayed; parts that are empty or not numeric
                                            // are only mapped. So 2.5|Y shows 2,5 and Yes under a
                                            // German locale. Rows are appended without clearing
                                            // the table.
                                            ds = ((DataSet)((DataGrid)ctls[0]).DataSource);
                                            if (ds == null)
                                                break;
                                            if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                                break;

                                            obj = m_rk.GetValue(optionKey.name);
                                            arrData = obj as string[];
                                            arrDataMember = null;

                                            if (arrData != null)
                                            {
                                                for (iCounter = 0; iCounter < arrData.Length; iCounter++)
                                                {
                                                    row = ds.Tables[0].NewRow();
                                                    arrDataMember = arrData[iCounter].Split('|');

                                                    for (jCounter = 0; jCounter < arrDataMember.Length; jCounter++)
                                                    {
                                                        try
                                                        {
                                                            if (!string.IsNullOrEmpty(arrDataMember[jCounter]))
                                                            {
                                                                strName = Convert.ToDouble(arrDataMember[jCounter], enUSFormat).ToString();
                                                                row[jCounter] = TransformMappingItem(optionKey.MappingTable, strName, true);
                                                            }
                                                            else
                                                                row[jCounter] = TransformMappingItem(optionKey.MappingTable, arrDataMember[jCounter], true);
                                                        }
                                                        catch
                                                        {
                                                            row[jCounter] = TransformMappingItem(optionKey.MappingTable, arrDataMember[jCounter], true);
                                                        }
                                                    }

                                                    ds.Tables[0].Rows.Add(row);
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        {
                                            ds = ((DataSet)((exDataGridWithRowHeaderText)ctls[0]).DataSource);

                                            if (ds == null)
                                                break;

                                            // Adds rowsCount empty rows so the row indexes below
                                            // exist; unlike RestoreDefaultControlValue the table
                                            // is not cleared first, so each call appends rowsCount
                                            // more rows.
                                            for (iRows = 0; iRows < optionKey.rowsCount; ++iRows)
                                            {
                                                row = ds.Tables[0].NewRow();
                                                ds.Tables[0].Rows.Add(row);
                                            }

                                            if (optionKey.controlType == DataGridColRow)
                                            {
                                                foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                                {
                                                    // Each item is read from its own value named after
                                                    // the item, falling back to item.value. int values
                                                    // become longs, and a missing int with a null
                                                    // default leaves the cell as it is; double values
                                                    // are converted in the current culture and formatted
                                                    // when formatString is set; other values are placed
                                                    // as they are.
                                                    value = m_rk.GetValue(item.name);
                                                    switch (item.valueType)
                                                    {
                                                        case "int":
                                                            if (!OtherUtils.IsNull(value))
                                                                ds.Tables[0].Rows[item.row][item.column] = Convert.ToInt64(value);
                                                            else
                                                            {
                                                                if (item.value != null)
                                                                    ds.Tables[0].Rows[item.row][item.column] = Convert.ToInt64(item.value);
                                                            }
                                                            break;
                                                        case "double":
                                                            if (OtherUtils.IsNull(value))
                                                                value = Convert.ToDouble(item.value);
                                                            else
                                                                value = Convert.ToDouble(value);

                                                            if (item.formatString != null)
                                                                ds.Tables[0].Rows[item.row][item.column] = string.Format(item.formatString, value);
                                                            else
                                                                ds.Tables[0].Rows[item.row][item.column] = value;
                                                            break;
                                                        default:
                                                            if (!OtherUtils.IsNull(value))
                                                                ds.Tables[0].Rows[item.row][item.column] = value;
                                                            else
                                                                ds.Tables[0].Rows[item.row][item.column] = item.value;
                                                            break;
                                                    }
                                                }
                                            }
                                            else if (optionKey.controlType == DataGridColumn)
                                            {
                                                foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                                {
                                                    // A missing or empty stored string falls back to the
                                                    // default; then each character fills its row as in
                                                    // RestoreDefaultControlValue, spaces leaving the
                                                    // cell unset.
                                                    value = Convert.ToString(m_rk.GetValue(item.name));
                                                    if (string.IsNullOrEmpty((string)value))
                                                        value = item.value;

                                                    for (jRows = 0; jRows < optionKey.rowsCount; ++jRows)
                                                    {
                                                        if (jRows < Convert.ToString(value).Length)
                                                        {
                                                            if (Convert.ToString(value)[jRows].ToString() != " ")
                                                            {
                                                                strTemp = TransformMappingItem(item.MappingTable, Convert.ToString(value)[jRows].ToString(), true);
                                                                ds.Tables[0].Rows[jRows][item.column] = strTemp;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                        case "System.Windows.Forms.ComboBox":
                            {
                                if ((optionKey.controlType == fillCombo) || (optionKey.controlType == listComboWithValues))
                                {
                                    i = 0;
                                    dt = new System.Data.DataTable();
                                    dt.Columns.Add("Display");
                                    dt.Columns.Add("Value");

                                    // Values come from one registry value per item, named after
                                    // it, with item.value as fallback; display texts come from the
                                    // combo's existing items or item.text.
                                    foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                    {
                                        row = dt.NewRow();
                                        if (OtherUtils.IsNull(m_rk.GetValue(item.name)))
                                        {
                                            row["Value"] = item.value;
                                        }
                                        else
                                        {
                                            row["Value"] = Convert.ToString(m_rk.GetValue(item.name));
                                        }

                                        if ((((ComboBox)ctls[0]) != null) && (((ComboBox)ctls[0]).Items.Count > i) && (((ComboBox)ctls[0]).Items[i] != null) && (Convert.ToString(((ComboBox)ctls[0]).Items[i]) != string.Empty))
                                        {
                                            // The shown text, also when the combo is already bound
                                            // to the table built here.
                                            row["Display"] = ((ComboBox)ctls[0]).GetItemText(((ComboBox)ctls[0]).Items[i]);
                                        }
                                        else if ((item.text != null) && (item.text != string.Empty))
                                        {
                                            row["Display"] = item.text;
                                        }
                                        ++i;
                                        dt.Rows.Add(row);
                                    }

                                    ((ComboBox)ctls[0]).DisplayMember = "Display";
                                    ((ComboBox)ctls[0]).ValueMember = "Value";
                                    ((ComboBox)ctls[0]).DataSource = dt;

                                    // The entry's own value, or its default when missing, then
                                    // selects a row by its Value column.
                                    if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                    {
                                        if (optionKey.value != null)
                                            ((ComboBox)ctls[0]).SelectedValue = optionKey.value;
                                    }
                                    else
                                        ((ComboBox)ctls[0]).SelectedValue = Convert.ToString(m_rk.GetValue(optionKey.name));
                                }
                                else if ((optionKey.controlType == DataBoundCombo) || (optionKey.controlType == DataBoundComboText))
                                {
                                    // In a direction with its own path, m_rk is reopened writable
                                    // there, or the key created; this replacement also applies to
                                    // later entries that read through m_rk, until it is replaced
                                    // again.
                                    if ((ConvertType == ConvertDirection.ExportFromAccuMark) && (!String.IsNullOrEmpty(optionKey.regPathImport)))
                                    {
                                        m_rk = rkCurrentUser.OpenSubKey(optionKey.regPathImport, true);
                                        if (m_rk == null)
                                            m_rk = rkCurrentUser.CreateSubKey(optionKey.regPathImport, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                    }
                                    else if ((ConvertType == ConvertDirection.ImportToAccuMark) && (!String.IsNullOrEmpty(optionKey.regPathExport)))
                                    {
                                        m_rk = rkCurrentUser.OpenSubKey(optionKey.regPathExport, true);
                                        if (m_rk == null)
                                            m_rk = rkCurrentUser.CreateSubKey(optionKey.regPathExport, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                    }

                                    // A missing value falls back to a prefix match of the default;
                                    // the DataBoundComboText form looks up the stored text the
                                    // same way.
                                    if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                    {
                                        if (optionKey.value != null)
                                            ((ComboBox)ctls[0]).SelectedIndex = ((ComboBox)ctls[0]).FindString(optionKey.value);
                                    }
                                    else if (optionKey.controlType == DataBoundCombo)
                                    {
                                        // SaveValues stores the valueMember column of the selected
                                        // row, so the row is found by that column.
                                        strValue = Convert.ToString(m_rk.GetValue(optionKey.name));
                                        ((ComboBox)ctls[0]).SelectedIndex = -1;
                                        // The selection is cleared first so no match leaves
                                        // nothing selected; with several rows holding the same
                                        // value the last one found stays selected.
                                        foreach (System.Data.DataRowView item in ((ComboBox)ctls[0]).Items)
                                            if (Convert.ToString(item.Row[optionKey.valueMember]) == strValue)
                                                ((ComboBox)ctls[0]).SelectedItem = item;
                                    }
                                    else
                                        ((ComboBox)ctls[0]).SelectedIndex = ((ComboBox)ctls[0]).FindString(Convert.ToString(m_rk.GetValue(optionKey.name)));
                                }
                                else if (optionKey.controlType == DataBoundComboIndex)
                                {
                                    if ((ConvertType == ConvertDirection.ExportFromAccuMark) && (!String.IsNullOrEmpty(optionKey.regPathImport)))
                                    {
                                        m_rk = rkCurrentUser.OpenSubKey(optionKey.regPathImport, true);
                                        if (m_rk == null)
                                            m_rk = rkCurrentUser.CreateSubKey(optionKey.regPathImport, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                    }
                                    else if ((ConvertType == ConvertDirection.ImportToAccuMark) && (!String.IsNullOrEmpty(optionKey.regPathExport)))
                                    {
                                        m_rk = rkCurrentUser.OpenSubKey(optionKey.regPathExport, true);
                                        if (m_rk == null)
                                            m_rk = rkCurrentUser.CreateSubKey(optionKey.regPathExport, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                    }

                                    // The stored index, or the default when missing, sets
                                    // SelectedIndex directly; a number outside the item range
                                    // throws and is logged.
                                    if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                    {
                                        if (optionKey.value != null)
                                            ((ComboBox)ctls[0]).SelectedIndex = Convert.ToInt16(optionKey.value);
                                    }
                                    else
                                        ((ComboBox)ctls[0]).SelectedIndex = Convert.ToInt16(m_rk.GetValue(optionKey.name));
                                }
                                else if (optionKey.controlType == listCombo)
                                {
                                    // Texts are appended without clearing, so unlike the restore
                                    // path each call adds them again.
                                    foreach (OptionsConfigWrapperRegKeyItem item in optionKey.item)
                                        ((ComboBox)ctls[0]).Items.Add(item.text);
                                }
                                else
                                {
                                    // Same direction switch of m_rk as above before the remaining
                                    // combo forms.
                                    if ((ConvertType == ConvertDirection.ExportFromAccuMark) && (!String.IsNullOrEmpty(optionKey.regPathImport)))
                                    {
                                        m_rk = rkCurrentUser.OpenSubKey(optionKey.regPathImport, true);
                                        if (m_rk == null)
                                            m_rk = rkCurrentUser.CreateSubKey(optionKey.regPathImport, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                    }
                                    else if ((ConvertType == ConvertDirection.ImportToAccuMark) && (!String.IsNullOrEmpty(optionKey.regPathExport)))
                                    {
                                        m_rk = rkCurrentUser.OpenSubKey(optionKey.regPathExport, true);
                                        if (m_rk == null)
                                            m_rk = rkCurrentUser.CreateSubKey(optionKey.regPathExport, RegistryKeyPermissionCheck.ReadWriteSubTree);
                                    }

                                    if (optionKey.regPath != null)
                                    {
                                        // An entry with regPath reads from that key, opened
                                        // read-only and created when missing, and selects the
                                        // stored text or the default as it is, without mapping.
                                        rk = rkCurrentUser.OpenSubKey(optionKey.regPath);
                                        if (rk == null)
                                            rk = rkCurrentUser.CreateSubKey(optionKey.regPath);

                                        if (OtherUtils.IsNull(rk.GetValue(optionKey.name)))
                                            ((ComboBox)ctls[0]).SelectedItem = optionKey.value;
                                        else
                                            ((ComboBox)ctls[0]).SelectedItem = Convert.ToString(rk.GetValue(optionKey.name));
                                    }
                                    else
                                    {
                                        if (OtherUtils.IsNull(m_rk.GetValue(optionKey.name)))
                                        {
                                            //if the list is empty the optionkey.value will just map on the text field
                                            if (((ComboBox)ctls[0]).Items.Count == 0)
                                            {
                                                ((ComboBox)ctls[0]).Text = optionKey.value;
                                            }
                                            else
                                            {
                                                ((ComboBox)ctls[0]).SelectedItem = TransformMappingItem(optionKey.MappingTable, optionKey.value, true);
                                            }
                                        }
                                        else
                                        {
                                            // With caseSensitive the stored text is upper-cased
                                            // and selected without mapping, so stored abc selects
                                            // ABC; otherwise it is mapped from stored to
                                            // displayed.
                                            if (optionKey.caseSensitive)
                                                ((ComboBox)ctls[0]).SelectedItem = Convert.ToString(m_rk.GetValue(optionKey.name)).ToUpper();
                                            else
                                                ((ComboBox)ctls[0]).SelectedItem = TransformMappingItem(optionKey.MappingTable, Convert.ToString(m_rk.GetValue(optionKey.name)), true);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogException("ReadValues", ex);
            }
        }

        /// <summary>
        /// return the mapped value
        /// </summary>
        /// <param name="mappingTableName"></param>
        /// <param name="value"></param>
        /// <param name="load"></param>
        /// <returns></returns>
        private string TransformMappingItem(string mappingTableName, string value, bool load)
        {
            // Translates between stored and displayed text using the mapping table of that name:
            // load true maps stored to displayed, false the reverse. Within a table the first
            // matching item wins, but every table with that name is scanned, so a later table of
            // the same name can override an earlier one. Unknown tables and values without a match
            // come back unchanged.
            string retValue;
            retValue = value;
            foreach (OptionsConfigMappingTable table in Config.MappingTables)
            {
                if (table.name == mappingTableName)
                {
                    foreach (OptionsConfigMappingTableMapItem item in table.mapItem)
                    {
                        if (load && (value == item.stored))
                        {
                            retValue = item.displayed;
                            break;
                        }
                        else if (!load && (value == item.displayed))
                        {
                            retValue = item.stored;
                            break;
                        }
                    }
                }
            }

            return retValue;
        }
        #endregion
        #endregion

        #region Events
        private void GUIOptions_Load(object sender, System.EventArgs e)
        {
            // Each time the Load event fires, the current registry values are logged under an
            // EnterTab section.
            LogValues("EnterTab");
        }
        #endregion

        #region Exceptions

        /// <summary>
        /// Adds a section named msg holding the wrapper name and the exception's message and stack
        /// trace, then saves the log. It reads Wrapper.name; the methods here that reach it check
        /// Wrapper before.
        /// </summary>
        private void LogException(string msg, Exception ex)
        {
            rootNode = xmlDoc.CreateElement(msg);
            root.AppendChild(rootNode);

            childNode = xmlDoc.CreateElement("Wrapper");
            childNode.SetAttribute("Name", Wrapper.name);
            rootNode.AppendChild(childNode);

            childNode2 = xmlDoc.CreateElement("Exception");
            childNode.AppendChild(childNode2);
            childNode2.SetAttribute("Name", ex.Message);
            childNode2.SetAttribute("Stack", ex.StackTrace);

            xmlDoc.Save(filename);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GUIOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GUIOptions";
            this.Load += new System.EventHandler(this.GUIOptions_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }


}
