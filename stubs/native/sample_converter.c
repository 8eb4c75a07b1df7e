/*
 * Stand-in for a native converter DLL: not a real converter. Built with SAMPLE_IMPORT as
 * Sample_Convert.dll and with SAMPLE_EXPORT as Sample_Export.dll. It offers two data types and
 * "converts" by copying each file to its destination, answering with a _NET_LogReport that tells
 * what happened to each file.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include "netlog.h"

typedef struct
{
    char *filename;
    char *destination;
    char *notchTable;
    int importType;
} ConvertItem;

typedef struct
{
    ConvertItem *convertItems;
    int size;
} ConvertFileList;

typedef void (*DcuCallback)(const char *fileName, int fileIndex);

static const char *typeNames[] = { "Sample pattern", "Sample marker" };
static const char *typePatterns[] = { "*.spt", "*.smk" };
static const int sortPriorities[] = { 0, 7 };
static const int typeCount = 2;

int GetNumDataTypes(void)
{
    return typeCount;
}

static int copy_text(int index, int maxLength, char *buffer, const char **texts)
{
    if (index < 0 || index >= typeCount)
        return 0;
    snprintf(buffer, maxLength, "%s", texts[index]);
    return 1;
}

unsigned char GetDataTypeString(int index, int maxLength, char *buffer)
{
    return copy_text(index, maxLength, buffer, typeNames);
}

unsigned char GetDataTypePattern(int index, int maxLength, char *buffer)
{
    return copy_text(index, maxLength, buffer, typePatterns);
}

int GetSortPriority(int index)
{
    return sortPriorities[index];
}

char *GetConverterVersion(void)
{
    return strdup("1.0");
}

static NetLogReport *copy_list(const ConvertFileList *fileList, DcuCallback callback)
{
    report_reset();
    for (int i = 0; i < fileList->size; i++)
    {
        if (callback != NULL)
            callback(fileList->convertItems[i].filename, i);
        report_copy(fileList->convertItems[i].filename, fileList->convertItems[i].destination);
    }
    return report_get();
}

#ifdef SAMPLE_IMPORT
NetLogReport *ImportData(const char *fileName, const char *destination, int importType)
{
    report_reset();
    report_copy(fileName, destination);
    return report_get();
}

NetLogReport *ImportDataOfType(const ConvertFileList *fileList, int importType, DcuCallback callback)
{
    return copy_list(fileList, callback);
}

unsigned char IsDataType(const char *fileName, int importType)
{
    const char *extension = strrchr(fileName, '.');
    return extension != NULL && strcasecmp(extension, typePatterns[importType] + 1) == 0;
}
#endif

#ifdef SAMPLE_EXPORT
NetLogReport *ExportDataOfType(const ConvertFileList *fileList, int exportType)
{
    return copy_list(fileList, NULL);
}
#endif
