namespace Talnonex.ConversionUtility.DataTypes
{
    /// <summary>
    /// The tree node a row of the result table is shown with; the host's dialog fills it in.
    /// </summary>
    public class DataNode
    {
    }
}
