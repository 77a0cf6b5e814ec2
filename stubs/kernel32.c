/*
 * Stand-in for the two kernel32 calls that Core.GetDLLFunction makes, for running the tests
 * on Linux: built as libkernel32.so, LoadLibrary and GetProcAddress over dlopen and dlsym.
 * As Windows looks in the program's folder, a bare file name is looked for in the folder that
 * holds this library.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <limits.h>
#include <stdio.h>
#include <string.h>

void *LoadLibrary(const char *name)
{
    char path[PATH_MAX];
    Dl_info self;
    const char *slash;

    if (strchr(name, '/') == NULL && dladdr((void *)LoadLibrary, &self) && self.dli_fname != NULL
        && (slash = strrchr(self.dli_fname, '/')) != NULL) {
        snprintf(path, sizeof path, "%.*s/%s", (int)(slash - self.dli_fname), self.dli_fname, name);
        name = path;
    }
    return dlopen(name, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
    return dlsym(module, name);
}
