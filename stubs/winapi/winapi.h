/* Shared declarations of the Windows API stand-in (libwinapi.so): UTF-16 text as the W functions
 * take it, and Windows file names. */
#ifndef WINAPI_STANDIN_H
#define WINAPI_STANDIN_H
#include <stddef.h>
#include <stdint.h>

typedef uint16_t wchar16;

/* UTF-16 (NUL-terminated) to a malloc'ed UTF-8 string; NULL stays NULL. */
char *utf16_to_utf8(const wchar16 *s);
/* n bytes of UTF-8 (NULs kept) to malloc'ed UTF-16; *out_len gets the count of units. */
wchar16 *utf8_to_utf16n(const char *s, size_t n, size_t *out_len);
/* The Linux path of a Windows file name (malloc'ed). */
char *winapi_path(const char *name);

#endif
