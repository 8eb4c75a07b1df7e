/*
 * Base for importers: Import returns which kind of result it produced, and the result itself is
 * left in markerResult, pluginResult or ruleResult.
 */
using System.Data;
using Talnonex.ConversionInterfaces.DataTypes;

namespace Talnonex.ConversionInterfaces
{
    public abstract class ImportCommon
    {
        public DataTable markerResult;

        public _NET_LogReport pluginResult;
        public DataTable ruleResult;

        public abstract ImportResultType Import(ConvertFileList fileList, DcuCallback dcuCallback);
    }
}
