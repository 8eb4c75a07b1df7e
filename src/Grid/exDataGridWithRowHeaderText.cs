using System.Windows.Forms;

namespace Talnonex.Grid
{
    /// <summary>
    /// The DataGrid that option tabs use for table-like settings; cells are read through the
    /// DataGrid's [row, column] indexer.
    /// </summary>
    public class exDataGridWithRowHeaderText : DataGrid
    {
    }
}
