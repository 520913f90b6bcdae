/*
 * Stand-in for the Windows functions the update service (003) imports to start its user agent on
 * the signed-in user's desktop: WTSGetActiveConsoleSessionId (kernel32), WTSQueryUserToken
 * (wtsapi32), CreateProcessAsUser (advapi32, strings in UTF-8 as Mono passes CharSet.Auto here),
 * WaitForInputIdle (user32), SetServiceStatus (advapi32) and CloseHandle (kernel32), which
 * releases a user token (the only handle the service closes).
 * This machine has one console session, 1, signed in by the user this process runs as; that
 * session's token stands for this user. CreateProcessAsUser starts the named program for that
 * user as a process of its own (new session, not a child of the caller), with the caller's
 * environment (and so its display) when none is given; its command line follows the Windows
 * rules (the first word names the program, the rest are its arguments), and a .NET program
 * (a PE file, "MZ") is started with mono as Windows starts it with the CLR. A process handle is
 * its process id. There is no service control manager: mono-service runs the service and gives it
 * no status handle (ServiceHandle is 0), so SetServiceStatus refuses the status as Windows does
 * for a handle it did not give out.
 */
#include "winapi.h"
#include <ctype.h>
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

#define ERROR_INVALID_HANDLE 6
#define ERROR_NO_TOKEN 1008
#define WAIT_TIMEOUT 258
#define WAIT_FAILED 0xFFFFFFFFu

typedef struct { void *hProcess, *hThread; int32_t dwProcessId, dwThreadId; } PROCESS_INFORMATION;
typedef struct { uid_t uid; } user_token;

uint32_t WTSGetActiveConsoleSessionId(void)
{
    return 1;
}

int WTSQueryUserToken(uint32_t session, void **token)
{
    if (session != 1) { errno = ERROR_NO_TOKEN; return 0; }
    user_token *t = malloc(sizeof *t);
    t->uid = getuid();
    *token = t;
    return 1;
}

/* Splits a command line by the Windows rules: blanks part words, double quotes hold blanks, and
 * backslashes count only before a quote (2n give n and a quote, 2n+1 give n and a plain quote). */
static char **split_command_line(const char *s, int *count)
{
    char **argv = calloc(strlen(s) / 2 + 2, sizeof *argv);
    int n = 0;
    while (*s) {
        while (*s == ' ' || *s == '\t') s++;
        if (!*s) break;
        char *w = malloc(strlen(s) + 1), *o = w;
        int quoted = 0;
        while (*s && (quoted || (*s != ' ' && *s != '\t'))) {
            int slashes = 0;
            while (*s == '\\') { slashes++; s++; }
            if (*s == '"') {
                for (int i = 0; i < slashes / 2; i++) *o++ = '\\';
                if (slashes % 2) *o++ = '"'; else quoted = !quoted;
                s++;
            } else {
                for (int i = 0; i < slashes; i++) *o++ = '\\';
                if (*s && (quoted || (*s != ' ' && *s != '\t'))) *o++ = *s++;
            }
        }
        *o = 0;
        argv[n++] = w;
    }
    *count = n;
    return argv;
}

/* The Linux path of a Windows program path: no drive letter, slashes for backslashes. */
static char *program_path(const char *name)
{
    const char *n = (isalpha((unsigned char)name[0]) && name[1] == ':') ? name + 2 : name;
    char *p = strdup(n);
    for (char *c = p; *c; c++) if (*c == '\\') *c = '/';
    return p;
}

int CreateProcessAsUser(void *token, const char *application, const char *command_line,
    void *process_attributes, void *thread_attributes, int inherit_handles, uint32_t flags,
    void *environment, const char *directory, void *startup_info, PROCESS_INFORMATION *info)
{
    if (!token) { errno = ERROR_INVALID_HANDLE; return 0; }
    int words = 0;
    char **word = split_command_line(command_line ? command_line : "", &words);
    if (!application && !words) { errno = ENOENT; return 0; }
    char *file = program_path(application ? application : word[0]);
    char magic[2] = { 0 };
    FILE *f = fopen(file, "rb");
    if (f) { if (fread(magic, 1, 2, f) != 2) magic[0] = 0; fclose(f); }
    int pe = magic[0] == 'M' && magic[1] == 'Z';
    char **argv = calloc(words + 3, sizeof *argv);
    int n = 0;
    if (pe) argv[n++] = "mono";
    argv[n++] = pe || !words ? file : word[0];
    for (int i = 1; i < words; i++) argv[n++] = word[i];
    char *dir = directory ? program_path(directory) : NULL;

    /* The program runs in a session of its own, as a grandchild handed to init: the middle child
     * sends its id, and the program's end of the second pipe closes on a good exec. */
    int id_pipe[2], exec_pipe[2], err = 0;
    pid_t pid = -1;
    if (pipe2(id_pipe, O_CLOEXEC) || pipe2(exec_pipe, O_CLOEXEC)) return 0;
    pid_t middle = fork();
    if (middle == 0) {
        setsid();
        pid = fork();
        if (pid) { if (write(id_pipe[1], &pid, sizeof pid) < 0) _exit(1); _exit(0); }
        if (dir && chdir(dir)) err = errno;
        else { execvp(argv[0], argv); err = errno; }
        if (write(exec_pipe[1], &err, sizeof err) < 0) _exit(127);
        _exit(127);
    }
    close(id_pipe[1]);
    close(exec_pipe[1]);
    if (middle > 0) waitpid(middle, NULL, 0);
    if (middle < 0 || read(id_pipe[0], &pid, sizeof pid) != sizeof pid || pid < 0) err = errno ? errno : EAGAIN;
    else if (read(exec_pipe[0], &err, sizeof err) != sizeof err) err = 0;
    close(id_pipe[0]);
    close(exec_pipe[0]);
    for (int i = 0; i < words; i++) free(word[i]);
    free(word);
    free(argv);
    free(file);
    free(dir);
    if (err) { errno = err; return 0; }
    info->hProcess = info->hThread = (void *)(intptr_t)pid;
    info->dwProcessId = info->dwThreadId = pid;
    return 1;
}

/* A process is idle when it sleeps and has used no processor time since the last look. */
int CloseHandle(void *handle)
{
    free(handle);
    return 1;
}

uint32_t WaitForInputIdle(void *process, uint32_t milliseconds)
{
    char path[64], line[1024];
    snprintf(path, sizeof path, "/proc/%d/stat", (int)(intptr_t)process);
    unsigned long long last = ~0ULL;
    for (uint32_t waited = 0;; waited += 20) {
        FILE *f = fopen(path, "r");
        if (!f) return WAIT_FAILED;
        char *state = fgets(line, sizeof line, f) ? strrchr(line, ')') : NULL;
        fclose(f);
        unsigned long long user = 0, system = 0;
        if (!state || sscanf(state + 2, "%*c %*s %*s %*s %*s %*s %*s %*s %*s %*s %*s %llu %llu", &user, &system) != 2 || state[2] == 'Z')
            return WAIT_FAILED;
        if (state[2] == 'S' && user + system == last) return 0;
        last = user + system;
        if (waited >= milliseconds) return WAIT_TIMEOUT;
        struct timespec pause = { 0, 20 * 1000000 };
        nanosleep(&pause, NULL);
    }
}

int SetServiceStatus(void *handle, void *status)
{
    errno = ERROR_INVALID_HANDLE;
    return 0;
}
