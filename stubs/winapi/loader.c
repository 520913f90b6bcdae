/*
 * Stand-in for the kernel32 / user32 functions that load a DLL at run time and register window
 * messages: LoadLibraryA, GetProcAddress, FreeLibrary and RegisterWindowMessageA. A DLL is the
 * shared library of that Windows file name, opened with dlopen; a bare name (".dll" added when it
 * has no extension) is looked for in the Windows folder's System32, then in the Windows folder
 * itself (see winapi_path). Module handles are small numbers (a table index + 1), so declarations
 * that keep them in 32 bits hold them too. A window message registered twice (any case) gets the
 * same number, from 0xC000 up.
 */
#include "winapi.h"
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_MODULES 64
#define MAX_MESSAGES 256

static struct { void *lib; int refs; } modules[MAX_MODULES];
static char *messages[MAX_MESSAGES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void *open_dll(const char *name)
{
    char *file = malloc(strlen(name) + 5);
    strcpy(file, name);
    const char *base = strrchr(file, '\\') ? strrchr(file, '\\') + 1 : strrchr(file, '/') ? strrchr(file, '/') + 1 : file;
    if (!strchr(base, '.')) strcat(file, ".dll");
    char *path = winapi_path(file);
    void *lib = NULL;
    if (base == file) {
        char *slash = strrchr(path, '/');
        char *sys = malloc(strlen(path) + 10);
        sprintf(sys, "%.*s/System32/%s", (int)(slash - path), path, slash + 1);
        char *found = winapi_path(sys);
        lib = dlopen(found, RTLD_NOW | RTLD_LOCAL);
        free(sys);
        free(found);
    }
    if (!lib) lib = dlopen(path, RTLD_NOW | RTLD_LOCAL);
    free(path);
    free(file);
    return lib;
}

void *LoadLibraryA(const char *name)
{
    void *lib = name ? open_dll(name) : NULL;
    if (!lib) return NULL;
    pthread_mutex_lock(&lock);
    int free_slot = -1, i;
    for (i = 0; i < MAX_MODULES && modules[i].lib != lib; i++)
        if (!modules[i].lib && free_slot < 0) free_slot = i;
    if (i == MAX_MODULES) i = free_slot;
    if (i >= 0) { modules[i].lib = lib; modules[i].refs++; }
    pthread_mutex_unlock(&lock);
    if (i < 0) { dlclose(lib); return NULL; }
    return (void *)(intptr_t)(i + 1);
}

void *GetProcAddress(void *module, const char *name)
{
    intptr_t i = (intptr_t)module - 1;
    pthread_mutex_lock(&lock);
    void *lib = (i >= 0 && i < MAX_MODULES) ? modules[i].lib : NULL;
    pthread_mutex_unlock(&lock);
    return (lib && name) ? dlsym(lib, name) : NULL;
}

int FreeLibrary(void *module)
{
    intptr_t i = (intptr_t)module - 1;
    void *lib = NULL;
    pthread_mutex_lock(&lock);
    if (i >= 0 && i < MAX_MODULES && modules[i].lib && --modules[i].refs == 0) {
        lib = modules[i].lib;
        modules[i].lib = NULL;
    }
    int ok = i >= 0 && i < MAX_MODULES && (lib || modules[i].lib);
    pthread_mutex_unlock(&lock);
    if (lib) dlclose(lib);
    return ok;
}

unsigned RegisterWindowMessageA(const char *name)
{
    unsigned id = 0;
    if (!name || !*name) return 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_MESSAGES; i++) {
        if (!messages[i]) messages[i] = strdup(name);
        if (strcasecmp(messages[i], name) == 0) { id = 0xC000 + i; break; }
    }
    pthread_mutex_unlock(&lock);
    return id;
}
