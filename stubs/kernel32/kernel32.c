/* Stand-in for Windows' kernel32 under Mono on Linux: the tester's LoadLibrary, GetProcAddress and
 * FreeLibrary over dlopen, dlsym and dlclose. App.config maps kernel32.dll to this libkernel32.so. */
#include <dlfcn.h>
#include <stddef.h>

/* Like Windows, an empty name loads nothing (dlopen would give the program itself). */
void *LoadLibrary(const char *lpFileName)
{
    return *lpFileName ? dlopen(lpFileName, RTLD_NOW | RTLD_LOCAL) : NULL;
}

void *GetProcAddress(void *hModule, const char *lpProcName)
{
    return dlsym(hModule, lpProcName);
}

int FreeLibrary(void *hModule)
{
    return dlclose(hModule) == 0;
}
