using System.Data;

namespace Talnonex.Utils
{
    /// <summary>
    /// DataTable helpers.
    /// </summary>
    public class TableUtils
    {
        /// <summary>
        /// Replaces the table with a copy sorted by the given column.
        /// </summary>
        public static void GetSortedTable(ref DataTable table, string column)
        {
            DataView view = new DataView(table);
            view.Sort = column;
            table = view.ToTable();
        }
    }
}
