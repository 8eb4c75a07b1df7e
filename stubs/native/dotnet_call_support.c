/*
 * Stand-in for the CAD host's DotNETCallSupport.dll: only ImportMarker, which copies the marker
 * file <import_path>/<marker> into the storage area <device>/<storage> (a folder of item files)
 * and answers with a _NET_LogReport.
 */
#include <stdio.h>
#include "netlog.h"

NetLogReport *ImportMarker(const char *mmdevice, const char *marker, int importType, const char *importPath,
                           const char *device, const char *storage)
{
    char source[4096];
    char area[4096];
    snprintf(source, sizeof source, "%s/%s", importPath, marker);
    snprintf(area, sizeof area, "%s/%s", device, storage);
    report_reset();
    report_copy(source, area);
    return report_get();
}
