/*
 * Stand-in for the Windows kernel32 profile (INI file) functions, for running the parts under
 * Mono on Linux: GetPrivateProfileString, WritePrivateProfileString and
 * GetPrivateProfileSectionNames, ANSI (A) and Unicode (W). The Windows rules are kept: a bare
 * file name means the Windows folder (%windir%, else %SystemRoot%, else ~/Windows), a missing key
 * gives the default, section and key names are case-insensitive, a NULL section lists the
 * sections and a NULL key lists the keys; writing a NULL value deletes the key and a NULL key the
 * section. Backslashes and a drive letter in a path are taken as the Linux path they name.
 */
#include "winapi.h"
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **line; int count; } lines_t;

/* The Linux path of a Windows file name: a bare name lies in the Windows folder, and a name that
 * is not found is looked up again without regard to case. The result is malloc'ed. */
char *winapi_path(const char *name)
{
    const char *windir = getenv("windir") ? getenv("windir") : getenv("SystemRoot");
    char home[4096];
    snprintf(home, sizeof home, "%s/Windows", getenv("HOME") ? getenv("HOME") : "");
    if (!windir) windir = home;
    char *p = malloc(strlen(name) + strlen(windir) + 2);
    const char *n = (isalpha((unsigned char)name[0]) && name[1] == ':') ? name + 2 : name;
    if (!strchr(n, '\\') && !strchr(n, '/')) sprintf(p, "%s/%s", windir, n);
    else strcpy(p, n);
    for (char *c = p; *c; c++) if (*c == '\\') *c = '/';
    FILE *f = fopen(p, "r");
    if (f) { fclose(f); return p; }
    char *slash = strrchr(p, '/');
    if (!slash) return p;
    *slash = 0;
    DIR *d = opendir(*p ? p : "/");
    *slash = '/';
    if (!d) return p;
    struct dirent *e;
    while ((e = readdir(d)) != NULL)
        if (strcasecmp(e->d_name, slash + 1) == 0) { strcpy(slash + 1, e->d_name); break; }
    closedir(d);
    return p;
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

static lines_t read_lines(const char *path)
{
    lines_t l = { NULL, 0 };
    FILE *f = fopen(path, "r");
    if (!f) return l;
    char buf[8192];
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        l.line = realloc(l.line, sizeof(char *) * (l.count + 1));
        l.line[l.count++] = strdup(buf);
    }
    fclose(f);
    return l;
}

static void free_lines(lines_t *l)
{
    for (int i = 0; i < l->count; i++) free(l->line[i]);
    free(l->line);
}

/* The section a line opens, copied into out; 0 when the line opens none. */
static int section_of(const char *line, char *out, size_t size)
{
    char tmp[8192];
    snprintf(tmp, sizeof tmp, "%s", line);
    char *t = trim(tmp);
    if (*t != '[' || !strchr(t, ']')) return 0;
    *strchr(t, ']') = 0;
    snprintf(out, size, "%s", trim(t + 1));
    return 1;
}

/* Splits "key=value" into its trimmed parts; 0 when the line holds no key. */
static int key_of(const char *line, char *key, size_t ksize, char *value, size_t vsize)
{
    char tmp[8192];
    snprintf(tmp, sizeof tmp, "%s", line);
    char *t = trim(tmp);
    char *eq = strchr(t, '=');
    if (!eq || *t == ';' || *t == '[') return 0;
    *eq = 0;
    snprintf(key, ksize, "%s", trim(t));
    char *v = trim(eq + 1);
    size_t n = strlen(v);
    if (n >= 2 && (v[0] == '"' || v[0] == '\'') && v[n - 1] == v[0]) { v[n - 1] = 0; v++; }
    snprintf(value, vsize, "%s", v);
    return 1;
}

/* Appends s and its NUL to a growing list. */
static void list_add(char **buf, size_t *len, const char *s)
{
    size_t n = strlen(s) + 1;
    *buf = realloc(*buf, *len + n + 1);
    memcpy(*buf + *len, s, n);
    *len += n;
}

/* The profile lookup in UTF-8. Returns a malloc'ed buffer and its length; a list (section NULL or
 * key NULL) holds NUL-terminated names. */
static char *profile_get(const char *app, const char *key, const char *def, const char *file,
                         size_t *len, int *is_list)
{
    char *path = winapi_path(file);
    lines_t l = read_lines(path);
    free(path);
    char *out = NULL;
    char sec[1024], k[1024], v[8192];
    int in = 0;
    *len = 0;
    *is_list = (app == NULL || key == NULL);
    for (int i = 0; i < l.count && !(out && !*is_list); i++) {
        if (section_of(l.line[i], sec, sizeof sec)) {
            in = app && strcasecmp(sec, app) == 0;
            if (!app) list_add(&out, len, sec);
        } else if (in && key_of(l.line[i], k, sizeof k, v, sizeof v)) {
            if (!key) list_add(&out, len, k);
            else if (strcasecmp(k, key) == 0) out = strdup(v);
        }
    }
    free_lines(&l);
    if (!*is_list) {
        if (!out) {
            char tmp[8192];
            snprintf(tmp, sizeof tmp, "%s", def ? def : "");
            out = strdup(trim(tmp));
        }
        *len = strlen(out);
    } else if (!out) {
        out = calloc(1, 1);
    }
    return out;
}

static int profile_put(const char *app, const char *key, const char *value, const char *file)
{
    if (!app) return 0;
    char *path = winapi_path(file);
    lines_t l = read_lines(path);
    char sec[1024], k[1024], v[8192];
    int start = -1, end = l.count, found = -1;
    for (int i = 0; i < l.count; i++) {
        if (section_of(l.line[i], sec, sizeof sec)) {
            if (start >= 0) { end = i; break; }
            if (strcasecmp(sec, app) == 0) start = i;
        } else if (start >= 0 && key && key_of(l.line[i], k, sizeof k, v, sizeof v) && strcasecmp(k, key) == 0) {
            found = i;
        }
    }
    FILE *f = fopen(path, "w");
    free(path);
    if (!f) { free_lines(&l); return 0; }
    int last = end;
    while (start >= 0 && last > start + 1 && trim(l.line[last - 1])[0] == 0) last--;
    for (int i = 0; i < l.count; i++) {
        if (start >= 0 && !key && i >= start && i < end) continue;
        if (i == found) {
            if (value) fprintf(f, "%s=%s\r\n", key, value);
            continue;
        }
        fprintf(f, "%s\r\n", l.line[i]);
        if (start >= 0 && i == last - 1 && found < 0 && key && value) fprintf(f, "%s=%s\r\n", key, value);
    }
    if (start < 0 && key && value) fprintf(f, "[%s]\r\n%s=%s\r\n", app, key, value);
    fclose(f);
    free_lines(&l);
    return 1;
}

/* Copies a result into the caller's buffer of size units, as Windows truncates it. */
static unsigned copy_a(const char *s, size_t len, int is_list, char *buf, unsigned size)
{
    if (!buf || size == 0) return 0;
    if (is_list) {
        if (size < 2) { buf[0] = 0; return 0; }
        if (len + 1 > size) { memcpy(buf, s, size - 2); buf[size - 2] = 0; buf[size - 1] = 0; return size - 2; }
        memcpy(buf, s, len); buf[len] = 0;
        return (unsigned)(len ? len : 0);
    }
    if (len >= size) len = size - 1;
    memcpy(buf, s, len); buf[len] = 0;
    return (unsigned)len;
}

unsigned GetPrivateProfileStringA(const char *app, const char *key, const char *def, char *buf,
                                  unsigned size, const char *file)
{
    size_t len; int is_list;
    char *s = profile_get(app, key, def, file, &len, &is_list);
    unsigned n = copy_a(s, len, is_list, buf, size);
    free(s);
    return n;
}

unsigned GetPrivateProfileStringW(const wchar16 *app, const wchar16 *key, const wchar16 *def,
                                  wchar16 *buf, unsigned size, const wchar16 *file)
{
    char *a = utf16_to_utf8(app), *k = utf16_to_utf8(key), *d = utf16_to_utf8(def), *f = utf16_to_utf8(file);
    size_t len; int is_list;
    char *s = profile_get(a, k, d, f, &len, &is_list);
    size_t wlen;
    wchar16 *w = utf8_to_utf16n(s, len, &wlen);
    unsigned n = 0;
    if (buf && size) {
        if (is_list && size >= 2 && wlen + 1 > size) { memcpy(buf, w, (size - 2) * 2); buf[size - 2] = buf[size - 1] = 0; n = size - 2; }
        else if (is_list) { memcpy(buf, w, wlen * 2); buf[wlen < size ? wlen : size - 1] = 0; n = (unsigned)wlen; }
        else { n = (unsigned)(wlen >= size ? size - 1 : wlen); memcpy(buf, w, n * 2); buf[n] = 0; }
    }
    free(a); free(k); free(d); free(f); free(s); free(w);
    return n;
}

int WritePrivateProfileStringA(const char *app, const char *key, const char *value, const char *file)
{
    return profile_put(app, key, value, file);
}

int WritePrivateProfileStringW(const wchar16 *app, const wchar16 *key, const wchar16 *value, const wchar16 *file)
{
    char *a = utf16_to_utf8(app), *k = utf16_to_utf8(key), *v = utf16_to_utf8(value), *f = utf16_to_utf8(file);
    int r = profile_put(a, k, v, f);
    free(a); free(k); free(v); free(f);
    return r;
}

unsigned GetPrivateProfileSectionNamesA(char *buf, unsigned size, const char *file)
{
    return GetPrivateProfileStringA(NULL, NULL, NULL, buf, size, file);
}
