namespace Talnonex.ConversionUtility.DataTypes
{
    /// <summary>
    /// Which way a conversion runs.
    /// </summary>
    public enum ConvertDirection
    {
        ImportFile,
        ExportFile,
        ImportToAccuMark,
        ExportFromAccuMark
    }

    /// <summary>
    /// The kind of plug-in an options tab or converter belongs to.
    /// </summary>
    public enum PluginType
    {
        POPATH,
        Output,
        Preprocessing
    }
}
