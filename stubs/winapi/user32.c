/* Stand-in for the user32 and comctl32 functions that the controls library imports
 * (IPAddressBox, FadingForm): InitCommonControlsEx, IsWindowEnabled, EnableWindow, ShowWindow,
 * SetWindowPos.
 *
 * Under Mono a window handle belongs to Mono's own window system, which native code cannot reach.
 * So the handle-based functions are plain stand-ins that let the code run: EnableWindow and
 * IsWindowEnabled keep each handle's enabled state here (a window is enabled until disabled),
 * ShowWindow and SetWindowPos change nothing and succeed (the form shows itself right after).
 * InitCommonControlsEx checks its structure and succeeds; Mono has no native address control,
 * so an IPAddressBox stays a text box. */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>

typedef struct {
    uint32_t dwSize;
    uint32_t dwICC;
} INITCOMMONCONTROLSEX;

int InitCommonControlsEx(const INITCOMMONCONTROLSEX *init)
{
    return init != NULL && init->dwSize == sizeof(INITCOMMONCONTROLSEX);
}

/* The handles that are disabled. */
static void **disabled;
static size_t disabled_count, disabled_size;
static pthread_mutex_t disabled_lock = PTHREAD_MUTEX_INITIALIZER;

static long find_disabled(void *hwnd)
{
    for (size_t i = 0; i < disabled_count; i++)
        if (disabled[i] == hwnd) return (long)i;
    return -1;
}

int IsWindowEnabled(void *hwnd)
{
    pthread_mutex_lock(&disabled_lock);
    int enabled = hwnd != NULL && find_disabled(hwnd) < 0;
    pthread_mutex_unlock(&disabled_lock);
    return enabled;
}

/* Returns nonzero if the window was disabled before the call, as EnableWindow does. */
int EnableWindow(void *hwnd, int enable)
{
    pthread_mutex_lock(&disabled_lock);
    long i = find_disabled(hwnd);
    int was_disabled = i >= 0;
    if (enable && was_disabled) {
        disabled[i] = disabled[--disabled_count];
    } else if (!enable && !was_disabled) {
        if (disabled_count == disabled_size) {
            size_t size = disabled_size ? disabled_size * 2 : 16;
            void **grown = realloc(disabled, size * sizeof(void *));
            if (grown) { disabled = grown; disabled_size = size; }
        }
        if (disabled_count < disabled_size) disabled[disabled_count++] = hwnd;
    }
    pthread_mutex_unlock(&disabled_lock);
    return was_disabled;
}

int ShowWindow(void *hwnd, int cmd_show)
{
    (void)cmd_show;
    return hwnd != NULL;
}

int SetWindowPos(void *hwnd, int insert_after, int x, int y, int cx, int cy, unsigned flags)
{
    (void)insert_after; (void)x; (void)y; (void)cx; (void)cy; (void)flags;
    return hwnd != NULL;
}
