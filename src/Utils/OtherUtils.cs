using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace Talnonex.Utils
{
    /// <summary>
    /// Small helpers shared by the export calls and the options tab.
    /// </summary>
    public class OtherUtils
    {
        /// <summary>
        /// True for null, DBNull and the empty string.
        /// </summary>
        public static bool IsNull(object value)
        {
            return value == null || value == DBNull.Value || (value is string && (string)value == string.Empty);
        }

        /// <summary>
        /// Runs a program in the given working folder, waits for it and returns what it printed,
        /// standard output then standard error; "" when it cannot be started.
        /// </summary>
        public static string ProcessCommand(string folder, string exePath, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(exePath, arguments);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            try
            {
                using (Process process = Process.Start(info))
                {
                    string error = string.Empty;
                    process.ErrorDataReceived += (sender, e) => { if (e.Data != null) error += e.Data + Environment.NewLine; };
                    process.BeginErrorReadLine();
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return output + error;
                }
            }
            catch (Win32Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The value's little-endian bytes.
        /// </summary>
        public static byte[] Int32ToByteArray(int value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// The value's little-endian bytes.
        /// </summary>
        public static byte[] DoubleToByteArray(double value)
        {
            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Reads a little-endian integer from the first four bytes.
        /// </summary>
        public static int ByteArrayToInt32(byte[] bytes)
        {
            return BitConverter.ToInt32(bytes, 0);
        }

        /// <summary>
        /// The text's bytes in the default ANSI encoding.
        /// </summary>
        public static byte[] StringToByteArray(string text)
        {
            return Encoding.Default.GetBytes(text);
        }

        /// <summary>
        /// The current time as yyyyMMdd_HHmmss.
        /// </summary>
        public static string GetDateTimeStamp()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmmss");
        }

        /// <summary>
        /// Index in the group's Controls of its checked RadioButton; -1 when none is checked.
        /// </summary>
        public static int GetIndexOfCheckedRadioButton(GroupBox groupBox)
        {
            for (int i = 0; i < groupBox.Controls.Count; i++)
            {
                RadioButton button = groupBox.Controls[i] as RadioButton;
                if (button != null && button.Checked)
                    return i;
            }
            return -1;
        }
    }
}
