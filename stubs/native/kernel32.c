/*
 * Stand-in for the Windows loader functions of kernel32.dll that the library calls: LoadLibrary,
 * GetProcAddress and FreeLibrary, over dlopen, dlsym and dlclose. A bare name is also tried in the
 * current folder, as Windows does.
 */
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

void *LoadLibrary(const char *fileName)
{
    void *module = dlopen(fileName, RTLD_NOW);
    if (module == NULL && strchr(fileName, '/') == NULL)
    {
        char path[4096];
        snprintf(path, sizeof path, "./%s", fileName);
        module = dlopen(path, RTLD_NOW);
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
