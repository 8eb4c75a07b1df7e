/*
 * Declares a callback that takes a file name and an index, plus enums for conversion operations
 * and import result kinds whose values are fixed explicitly.
 */
namespace Talnonex.ConversionInterfaces
{
    public delegate void DcuCallback(string pFilename, int fileIndex);

    public enum ExportOperationTypes : int
    {
        None = -1,
        ExportAAMAStyle = 0,
        ImportStyle = 1,
        ExportRules = 2,
        ImportRules = 3,
        ExportASTMStyle = 4,
        ExportIGES = 5,
        ExportDXFOut = 6
    }

    public enum ImportResultType : int
    {
        PluginResult = 0,
        MarkerResult = 1,
        RuleResult = 2
    }
}
