/*
 * Stand-in support: the _NET_LogReport that native converters hand back to the library (layout of
 * Structures.cs on a 64-bit process), and the file copy the stand-in converters log in it.
 */
#ifndef NETLOG_H
#define NETLOG_H

typedef struct
{
    int ItemType;
    int ID;
    int ParentID;
    int Status;
    int Saved;
    int Errors;
    int Warnings;
    char Message[256];
} NetLogItem;

typedef struct
{
    unsigned char result;
    NetLogItem *logItems;
    int itemCount;
} NetLogReport;

/* Starts a new report; the previous one is freed. */
void report_reset(void);

/* Copies source into destination (a folder, or else the target file) and logs a file item, with an
   error item under it when the copy fails. Returns 0 on success. */
int report_copy(const char *source, const char *destination);

/* The report, with result set when every copy succeeded. */
NetLogReport *report_get(void);

#endif
