/*
 * Stand-in for the Windows loader functions of kernel32.dll that the library calls: LoadLibrary,
 * GetProcAddress and FreeLibrary, over dlopen, dlsym and dlclose. As on Windows, a name without an
 * extension gets ".dll", and a bare name is also tried in the program's folder (the folder this
 * stand-in was loaded from, as it is copied beside the library) and then in the current folder.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

void *LoadLibrary(const char *fileName)
{
    char name[4096];
    const char *base = strrchr(fileName, '/');
    snprintf(name, sizeof name, strchr(base == NULL ? fileName : base, '.') == NULL ? "%s.dll" : "%s", fileName);
    void *module = dlopen(name, RTLD_NOW);
    if (module == NULL && base == NULL)
    {
        char path[4096];
        Dl_info self;
        const char *folderEnd;
        if (dladdr((void *)LoadLibrary, &self) != 0 && self.dli_fname != NULL
            && (folderEnd = strrchr(self.dli_fname, '/')) != NULL)
        {
            snprintf(path, sizeof path, "%.*s/%s", (int)(folderEnd - self.dli_fname), self.dli_fname, name);
            module = dlopen(path, RTLD_NOW);
        }
        if (module == NULL)
        {
            snprintf(path, sizeof path, "./%s", name);
            module = dlopen(path, RTLD_NOW);
        }
    }
    return module;
}

void *GetProcAddress(void *module, const char *procName)
{
    return dlsym(module, procName);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
