/*
 * Marker importers do their work through ImportMarkerFile. The inherited Import ignores its file
 * list and callback, fills no result field and only returns MarkerResult.
 */
using Talnonex.ConversionInterfaces.DataTypes;

namespace Talnonex.ConversionInterfaces
{
    public abstract class ImportMarkerBase : ImportCommon
    {
        public abstract _NET_LogReport ImportMarkerFile(string markerName, int importType, string importPath,
                                                        string destinationSD, string destinationSA);

        public override ImportResultType Import(ConvertFileList fileList, DcuCallback dcuCallback)
        {
            return ImportResultType.MarkerResult;
        }
    }
}
