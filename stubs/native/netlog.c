/*
 * Stand-in support: builds the _NET_LogReport of the stand-in converters (see netlog.h).
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include "netlog.h"

enum { TypeFile = 0, TypeError = 7, StatusNone = 0, StatusSuccess = 1, SavedNotSaved = 1, SavedSaved = 2 };

static NetLogReport report;

void report_reset(void)
{
    free(report.logItems);
    report.logItems = NULL;
    report.itemCount = 0;
    report.result = 1;
}

static NetLogItem *add_item(int type, int parent, const char *message)
{
    report.logItems = realloc(report.logItems, (report.itemCount + 1) * sizeof(NetLogItem));
    NetLogItem *item = &report.logItems[report.itemCount++];
    memset(item, 0, sizeof *item);
    item->ItemType = type;
    item->ID = report.itemCount;
    item->ParentID = parent;
    snprintf(item->Message, sizeof item->Message, "%s", message);
    return item;
}

static int copy_file(const char *source, const char *target)
{
    FILE *in = fopen(source, "rb");
    if (in == NULL)
        return errno;
    FILE *out = fopen(target, "wb");
    if (out == NULL)
    {
        int error = errno;
        fclose(in);
        return error;
    }
    char buffer[8192];
    size_t count;
    while ((count = fread(buffer, 1, sizeof buffer, in)) > 0)
        fwrite(buffer, 1, count, out);
    fclose(in);
    return fclose(out) == 0 ? 0 : errno;
}

int report_copy(const char *source, const char *destination)
{
    char target[4096];
    struct stat info;
    const char *name = strrchr(source, '/');
    if (stat(destination, &info) == 0 && S_ISDIR(info.st_mode))
        snprintf(target, sizeof target, "%s/%s", destination, name == NULL ? source : name + 1);
    else
        snprintf(target, sizeof target, "%s", destination);

    int error = copy_file(source, target);
    NetLogItem *file = add_item(TypeFile, 0, error == 0 ? target : source);
    int id = file->ID;
    file->Status = error == 0 ? StatusSuccess : StatusNone;
    file->Saved = error == 0 ? SavedSaved : SavedNotSaved;
    if (error != 0)
    {
        char message[512];
        file->Errors = 1;
        report.result = 0;
        snprintf(message, sizeof message, "Cannot copy %s to %s: %s", source, target, strerror(error));
        add_item(TypeError, id, message);
    }
    return error;
}

NetLogReport *report_get(void)
{
    return &report;
}
