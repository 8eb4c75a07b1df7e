namespace Talnonex.Utils
{
    /// <summary>
    /// Conversions between plain paths and their SQL-escaped form.
    /// </summary>
    public class Conversion
    {
        /// <summary>
        /// toSql true doubles backslashes and single quotes; false turns them single again.
        /// </summary>
        public static string ConvertSQLPath(string path, bool toSql)
        {
            if (toSql)
                return path.Replace(@"\", @"\\").Replace("'", "''");
            return path.Replace(@"\\", @"\").Replace("''", "'");
        }
    }
}
