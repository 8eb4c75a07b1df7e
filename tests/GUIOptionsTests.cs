/*
 * Drives GUIOptions tabs built from hand-made Windows Forms controls against XML option configs.
 * The tests check what ReadValues, SaveValues, SaveChanges, RestoreDefaultValues and LogValues do
 * to the controls, to values under HKEY_CURRENT_USER and to the options log file. OptionsTab.Open
 * writes the config path and log folder under the DCU key and clears m_config before building the
 * tab, so the named config is the one in use. Tests on the Branches or Prep keys delete those
 * subtrees first, so values saved by an earlier test are not read back as stored ones.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Talnonex.AccuMarkUtils;
using Talnonex.ConversionInterfaces;
using Talnonex.ConversionUtility.DataTypes;
using Talnonex.Options;
using Talnonex.RegistryKit;
using Talnonex.Utils;
using Xunit;

namespace Talnonex.Tests
{
    public class GUIOptionsTests
    {
        private const string BranchesKey = @"Software\Talnonex\Conversion\Test\Branches";
        private const string PrepKey = @"Software\Talnonex\Conversion\Test\Prep";
        private const string MirrorKey = BranchesKey + @"\Mirror";
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// An options tab as a plug-in builds it, read from the given config.
        /// </summary>
        private class OptionsTab : GUIOptions
        {
            /// <summary>
            /// The controls are added before CreateControl, so they are already children of the tab
            /// when its handle is made.
            /// </summary>
            private OptionsTab(PluginType type, string wrapperID, Control[] controls)
                : base(type, wrapperID)
            {
                Controls.AddRange(controls);
                CreateControl();
            }

            public static OptionsTab Open(string config, PluginType type, string wrapperID, params Control[] controls)
            {
                Registry.SetValue(StorageAreaFixture.DcuKey, "GUI Options Config Path", config);
                Registry.SetValue(StorageAreaFixture.DcuKey, "Log Save Folder", Path.Combine(Folder, "logs"));
                // m_config is static, since this static method sets it; resetting it to null keeps
                // an earlier tab's config from carrying into the new one.
                m_config = null;
                return new OptionsTab(type, wrapperID, controls);
            }
        }

        private static string TestConfig
        {
            get { return Path.Combine(Folder, "Options", "TestOptionsConfig.xml"); }
        }

        private static RegistryKey Key(string path)
        {
            return Registry.CurrentUser.OpenSubKey(path);
        }

        [Fact]
        public void DcuTabShowsSavesAndRestoresOverwriteDataForTheExports()
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                // The fixture's Overwrite Data value is removed, so ReadValues falls back to the
                // config default, which the next assertion shows as unchecked.
                Key(@"Software\Talnonex\Conversion").OpenSubKey("DCU", true).DeleteValue("Overwrite Data");
                CheckBox overwrite = new CheckBox { Name = "Overwrite Data", Checked = true };
                OptionsTab tab = OptionsTab.Open(Path.Combine(Folder, "Options", "GUIOptionsConfig.xml"), PluginType.Output, "DCU", overwrite);

                tab.ReadValues();
                Assert.False(overwrite.Checked);

                overwrite.Checked = true;
                tab.SaveChanges();
                // A checked box is saved as the integer 1 under the DCU key, and
                // DCURegistryItems.DCUOverwriteData then reads true, so the export below
                // overwrites and warns.
                Assert.Equal(1, Registry.GetValue(StorageAreaFixture.DcuKey, "Overwrite Data", null));
                Assert.True(DCURegistryItems.DCUOverwriteData);
                File.WriteAllText(Path.Combine(host.Output, "SHIRT.DXF"), "old");
                Export.getAvailableExportInstance().ExportPCW((int)ExportOperationTypes.ExportASTMStyle, host.Area, "SHIRT", host.Output, "SHIRT.DXF", "", host.Report, host.Files);
                Assert.Contains(host.Report.Items, i => i.ItemType == LogItem.Type.Warning);

                // RestoreDefaultValues only resets the controls to the config defaults; the
                // registry still holds 1, which ReadValues brings back.
                tab.RestoreDefaultValues();
                Assert.False(overwrite.Checked);
                tab.ReadValues();
                Assert.True(overwrite.Checked);

                // The log must hold an EnterTab element as well as a Control element giving the
                // box's name, type and value 1.
                tab.LogValues("LeaveTab");
                string log = File.ReadAllText(GUIOptions.LogFilePath);
                Assert.Contains("<EnterTab>", log);
                Assert.Contains("<Control Name=\"Overwrite Data\" Type=\"System.Windows.Forms.CheckBox\" Value=\"1\" />", log);
            }
        }

        [Fact]
        public void TextBoxesFollowTheirValueTypeAndFailuresAreLogged()
        {
            Registry.CurrentUser.DeleteSubKeyTree(BranchesKey, false);
            TextBox count = new TextBox { Name = "Count" };
            TextBox scale = new TextBox { Name = "Scale" };
            TextBox copies = new TextBox { Name = "Copies" };
            TextBox label = new TextBox { Name = "Label", Text = "stale" };
            TextBox margin = new TextBox { Name = "Margin" };
            TextBox note = new TextBox { Name = "Note" };
            OptionsTab tab = OptionsTab.Open(TestConfig, PluginType.Output, "Branches", count, scale, copies, label, margin, note);
            bool transformed = false;
            tab.TransformValues += () => transformed = true;

            // The values are read with ConvertType set to ExportFromAccuMark, and the direction is
            // set back to ImportFile before anything is saved.
            tab.ConvertType = ConvertDirection.ExportFromAccuMark;
            tab.ReadValues();
            tab.ConvertType = ConvertDirection.ImportFile;
            // With the Branches key deleted, each box shows its config default; 2.5.ToString()
            // follows the current culture, so the expected text uses whatever decimal separator
            // the thread has.
            Assert.Equal(new[] { "3", 2.5.ToString(), "1" }, new[] { count.Text, scale.Text, copies.Text });
            // Label loses its "stale" text and shows an empty value instead of keeping what the
            // control held.
            Assert.Equal(new[] { "", "4", "fresh" }, new[] { label.Text, margin.Text, note.Text });

            count.Text = "7";
            scale.Text = "0.75";
            copies.Text = "many";
            // SaveChanges raises TransformValues and writes each box by its value type. Count is
            // stored as the binary 7,0,0,0 and Scale as the string "0.75". Copies is left
            // unwritten, since "many" does not fit its type.
            tab.SaveChanges();

            Assert.True(transformed);
            Assert.Equal(new byte[] { 7, 0, 0, 0 }, Key(BranchesKey).GetValue("Count"));
            Assert.Equal("0.75", Key(BranchesKey).GetValue("Scale"));
            Assert.Null(Key(BranchesKey).GetValue("Copies"));
            // The save also writes a SaveValues section to the options log file.
            Assert.Contains("<SaveValues>", File.ReadAllText(GUIOptions.LogFilePath));

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the comma is the decimal separator, so "2,5" is taken as 2.5 and stored
            // as "2.5" with a point; a second save must store the same string.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            scale.Text = "2,5";
            tab.SaveValues();
            tab.SaveValues();
            Thread.CurrentThread.CurrentCulture = culture;
            Assert.Equal("2.5", Key(BranchesKey).GetValue("Scale"));
        }

        [Fact]
        public void CheckBoxTakesADigitDefaultAndKeepsTheKindOfItsValue()
        {
            Registry.CurrentUser.DeleteSubKeyTree(BranchesKey, false);
            CheckBox mirror = new CheckBox { Name = "Mirror" };
            OptionsTab tab = OptionsTab.Open(TestConfig, PluginType.Output, "Branches", mirror);

            tab.ReadValues();
            // With nothing stored, the box comes up checked from its config default, which is
            // given as a digit.
            Assert.True(mirror.Checked);

            // A binary zero is stored first under the Mirror subkey; the save then writes 1 as
            // four binary bytes, keeping the binary kind rather than switching to a number.
            Registry.SetValue(@"HKEY_CURRENT_USER\" + MirrorKey, "Mirror", new byte[4], RegistryValueKind.Binary);
            tab.SaveValues();
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, Key(MirrorKey).GetValue("Mirror"));
        }

        [Fact]
        public void RadioGroupAndComboBoxStoreTheirSelection()
        {
            Registry.CurrentUser.DeleteSubKeyTree(BranchesKey, false);
            GroupBox units = new GroupBox { Name = "Units" };
            RadioButton metric = new RadioButton();
            RadioButton imperial = new RadioButton();
            units.Controls.AddRange(new Control[] { metric, imperial });
            ComboBox notation = new ComboBox { Name = "Notation" };
            notation.Items.AddRange(new object[] { "Millimetres", "Inches" });
            ComboBox sizes = new ComboBox { Name = "Sizes" };
            sizes.Items.AddRange(new object[] { "Small", "Medium" });
            DataTable fabrics = new DataTable();
            fabrics.Columns.Add("Name");
            fabrics.Columns.Add("Code");
            fabrics.Rows.Add("Cotton", "C1");
            fabrics.Rows.Add("Denim", "D2");
            ComboBox fabric = new ComboBox { Name = "Fabric", DisplayMember = "Name", DataSource = fabrics };
            OptionsTab tab = OptionsTab.Open(TestConfig, PluginType.Output, "Branches", units, notation, sizes, fabric);

            tab.ReadValues();
            // With nothing stored, the config defaults select the second radio button and the
            // first item of Notation.
            Assert.True(imperial.Checked);
            Assert.Equal("Millimetres", notation.SelectedItem);

            metric.Checked = true;
            notation.SelectedItem = "Inches";
            tab.SaveValues();
            // The radio group is stored as the index of the checked button, 0 for the first. The
            // combo box stores a value tied to its item, "INCH" for "Inches", rather than the
            // shown text.
            Assert.Equal(0, Key(BranchesKey).GetValue("Units"));
            Assert.Equal("INCH", Key(BranchesKey).GetValue("Notation"));

            notation.SelectedItem = null;
            // Reading maps the stored "INCH" back to the "Inches" item, so the selection comes
            // back after being cleared to null.
            tab.ReadValues();
            Assert.Equal("Inches", notation.SelectedItem);
            // After the read, Sizes is expected to keep its two items and to report M as its
            // selected value.
            Assert.Equal(new[] { "Small", "Medium" }, sizes.Items.Cast<object>().Select(sizes.GetItemText));
            Assert.Equal("M", sizes.SelectedValue);

            fabric.SelectedIndex = 1;
            // A data-bound combo box stores the Code of the chosen row, D2, not its Name; reading
            // selects the row with that code again, index 1.
            tab.SaveValues();
            Assert.Equal("D2", Key(BranchesKey).GetValue("Fabric"));
            fabric.SelectedIndex = 0;
            tab.ReadValues();
            Assert.Equal(1, fabric.SelectedIndex);
        }

        [Fact]
        public void PreprocessingTabInitialisesItsRegistryFromTheConfigFolder()
        {
            Registry.CurrentUser.DeleteSubKeyTree(PrepKey, false);
            // Prep Level is set before the tab opens and must still be 3 afterwards, so filling
            // the key from the .reg file leaves this existing value as it was.
            Registry.SetValue(@"HKEY_CURRENT_USER\" + PrepKey, "Prep Level", 3);
            // Registry Config Folder points at the Options folder, where the Prep tab finds
            // Prep.reg, which gives Prep Name its quoted text.
            Registry.SetValue(StorageAreaFixture.DcuKey, "Registry Config Folder", Path.Combine(Folder, "Options"));
            TextBox name = new TextBox { Name = "Prep Name" };

            OptionsTab tab = OptionsTab.Open(TestConfig, PluginType.Preprocessing, "Prep", name);
            tab.ReadValues();

            Assert.Equal("from \"reg\" file", name.Text);
            Assert.Equal(3, Key(PrepKey).GetValue("Prep Level"));

            // The test output folder holds no Prep.reg, so opening the tab throws, and the message
            // carries the full path it looked for.
            Registry.SetValue(StorageAreaFixture.DcuKey, "Registry Config Folder", Folder);
            AccuMarkException wrong = Assert.Throws<AccuMarkException>(() => OptionsTab.Open(TestConfig, PluginType.Preprocessing, "Prep"));
            Assert.Equal("The registry config file \"" + Path.Combine(Folder, "Prep.reg") + "\" was not found.", wrong.Message);
        }

        [Fact]
        public void MissingOptionsConfigIsRefused()
        {
            // An empty config path and a path to a missing file are both refused while the tab is
            // built, each with its own message.
            Assert.Equal("The options config path is not set.",
                         Assert.Throws<AccuMarkException>(() => OptionsTab.Open("", PluginType.Output, "DCU")).Message);
            Assert.Equal("The options config file was not found.",
                         Assert.Throws<AccuMarkException>(() => OptionsTab.Open(Path.Combine(Folder, "none.xml"), PluginType.Output, "DCU")).Message);
        }
    }
}
