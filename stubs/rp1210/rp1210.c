/*
 * Stand-in for the adapter's RP1210 driver library (CIL7R32.DLL, NULN2R64.DLL, cil7r32.dll),
 * built as libcil7r32.so. A client of the protocol "USBWIFISETTINGS" reaches the adapter plugged
 * in by USB: it is plugged in while the settings file named by USBLINK2_USB_ADAPTER exists (read
 * when it appears), and SendMessage/ReadMessage carry the configuration frames of protocol.c,
 * each message read starting with a 4-byte timestamp. GetHardwareStatus reports it (bit 0 of the
 * first byte) or 142 when it is not there; with nBlockOnRequest it waits until that changes or
 * the client disconnects. Clients of the vehicle protocols (J1939, J1708, CAN ...) go to
 * vehicle.c.
 */
#include "rp1210.h"
#include "protocol.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define MAX_CLIENTS 16
#define ERR_INVALID_CLIENT_ID 129
#define ERR_CLIENT_ALREADY_CONNECTED 130
#define ERR_HARDWARE_NOT_RESPONDING 142
#define ERR_COMMAND_NOT_SUPPORTED 143
#define ERR_CLIENT_DISCONNECTED 148

typedef struct message { struct message *next; size_t len; uint8_t data[]; } message_t;

typedef struct {
    int used, vehicle, disconnected, reported;
    uint8_t in[4096];
    size_t have;
    message_t *head, *tail;
} client_t;

static client_t clients[MAX_CLIENTS];
static adapter_t usb;
static int usb_loaded;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Whether the USB adapter is plugged in: its settings file exists. */
static int usb_present(void)
{
    const char *path = getenv("USBLINK2_USB_ADAPTER");
    struct stat st;
    if (!path || stat(path, &st) != 0) { usb_loaded = 0; return 0; }
    if (!usb_loaded) usb_loaded = adapter_load(&usb, path) == 0;
    return usb_loaded;
}

static client_t *client(short id)
{
    return (id >= 0 && id < MAX_CLIENTS && clients[id].used) ? &clients[id] : NULL;
}

static void push(client_t *c, const uint8_t *data, size_t len)
{
    message_t *m = malloc(sizeof *m + len + 4);
    uint32_t ms = (uint32_t)(clock() / (CLOCKS_PER_SEC / 1000));
    m->next = NULL;
    m->len = len + 4;
    m->data[0] = (uint8_t)(ms >> 24); m->data[1] = (uint8_t)(ms >> 16);
    m->data[2] = (uint8_t)(ms >> 8); m->data[3] = (uint8_t)ms;
    memcpy(m->data + 4, data, len);
    if (c->tail) c->tail->next = m; else c->head = m;
    c->tail = m;
}

static void clear(client_t *c)
{
    while (c->head) { message_t *m = c->head; c->head = m->next; free(m); }
    c->tail = NULL;
    c->have = 0;
}

short RP1210_ClientConnect(unsigned hwnd, short device, const char *protocol, int32_t tx, int32_t rx, short packetize)
{
    (void)hwnd; (void)tx; (void)rx; (void)packetize;
    int vehicle = strcasecmp(protocol ? protocol : "", "USBWIFISETTINGS") != 0;
    if (vehicle) {
        short r = vehicle_connect(device, protocol);
        if (r != 0) return r;
    }
    pthread_mutex_lock(&lock);
    for (short id = 0; id < MAX_CLIENTS; id++) {
        if (!clients[id].used) {
            memset(&clients[id], 0, sizeof clients[id]);
            clients[id].used = 1;
            clients[id].vehicle = vehicle;
            pthread_mutex_unlock(&lock);
            if (vehicle) vehicle_client(id, 1);
            return id;
        }
    }
    pthread_mutex_unlock(&lock);
    return ERR_CLIENT_ALREADY_CONNECTED;
}

short RP1210_ClientDisconnect(short id)
{
    pthread_mutex_lock(&lock);
    client_t *c = client(id);
    if (c) {
        if (c->vehicle) vehicle_client(id, 0);
        clear(c);
        c->used = 0;
        c->disconnected = 1;
    }
    pthread_mutex_unlock(&lock);
    return c ? 0 : ERR_INVALID_CLIENT_ID;
}

short RP1210_SendMessage(short id, const uint8_t *msg, short size, short notify, short block)
{
    (void)notify; (void)block;
    pthread_mutex_lock(&lock);
    client_t *c = client(id);
    short r = 0;
    if (!c) r = ERR_INVALID_CLIENT_ID;
    else if (c->vehicle) { pthread_mutex_unlock(&lock); return vehicle_send(id, msg, size); }
    else if (!usb_present()) r = ERR_HARDWARE_NOT_RESPONDING;
    else if (size < 0 || c->have + (size_t)size > sizeof c->in) r = ERR_HARDWARE_NOT_RESPONDING;
    else {
        memcpy(c->in + c->have, msg, (size_t)size);
        c->have += (size_t)size;
        size_t len;
        uint8_t out[300];
        while ((len = frame_length(c->in, c->have)) && len <= c->have) {
            int done;
            size_t n = adapter_handle(&usb, c->in, len, out, &done);
            if (n) push(c, out, n);
            if (done) push(c, out, adapter_transfer_done(&usb, out));
            memmove(c->in, c->in + len, c->have - len);
            c->have -= len;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

short RP1210_ReadMessage(short id, uint8_t *buf, short size, short block)
{
    pthread_mutex_lock(&lock);
    client_t *c = client(id);
    if (!c) { pthread_mutex_unlock(&lock); return -ERR_INVALID_CLIENT_ID; }
    if (c->vehicle) { pthread_mutex_unlock(&lock); return vehicle_read(id, buf, size, block); }
    message_t *m = c->head;
    short n = 0;
    if (m) {
        c->head = m->next;
        if (!c->head) c->tail = NULL;
        n = (short)(m->len < (size_t)size ? m->len : (size_t)size);
        memcpy(buf, m->data, (size_t)n);
        free(m);
    }
    pthread_mutex_unlock(&lock);
    return n;
}

short RP1210_SendCommand(short command, short id, uint8_t *data, short size)
{
    pthread_mutex_lock(&lock);
    client_t *c = client(id);
    short r = c ? 0 : ERR_INVALID_CLIENT_ID;
    if (c && c->vehicle) { pthread_mutex_unlock(&lock); return vehicle_command(command, id, data, size); }
    if (c && command == 17) clear(c); /* CMD_CLEAR_ALL */
    pthread_mutex_unlock(&lock);
    return r;
}

short RP1210_Ioctl(short id, uint32_t command, void *in, void *out)
{
    pthread_mutex_lock(&lock);
    client_t *c = client(id);
    int vehicle = c && c->vehicle;
    pthread_mutex_unlock(&lock);
    if (!c) return ERR_INVALID_CLIENT_ID;
    return vehicle ? vehicle_ioctl(id, command, in, out) : ERR_COMMAND_NOT_SUPPORTED;
}

short RP1210_GetHardwareStatus(short id, uint8_t *info, short size, short block)
{
    pthread_mutex_lock(&lock);
    client_t *c = client(id);
    if (!c) { pthread_mutex_unlock(&lock); return ERR_INVALID_CLIENT_ID; }
    int present = usb_present();
    if (block) {
        int before = c->reported;
        while (present == before && c->used && !c->disconnected) {
            pthread_mutex_unlock(&lock);
            usleep(100000);
            pthread_mutex_lock(&lock);
            present = usb_present();
        }
    }
    c->reported = present;
    if (info && size > 0) { memset(info, 0, (size_t)size); info[0] = (uint8_t)present; }
    pthread_mutex_unlock(&lock);
    return (present || block) ? 0 : ERR_HARDWARE_NOT_RESPONDING;
}

short RP1210_GetErrorMsg(short code, char *text)
{
    const char *s;
    switch (code) {
    case 0: s = "No error"; break;
    case ERR_INVALID_CLIENT_ID: s = "Invalid client ID"; break;
    case ERR_CLIENT_ALREADY_CONNECTED: s = "No more clients can connect"; break;
    case ERR_HARDWARE_NOT_RESPONDING: s = "The adapter is not connected"; break;
    case ERR_CLIENT_DISCONNECTED: s = "Client disconnected"; break;
    default: s = vehicle_error(code); break;
    }
    strcpy(text, s ? s : "Unknown error");
    return s ? 0 : 1;
}

short RP1210_ReadVersion(char *dll_major, char *dll_minor, char *api_major, char *api_minor)
{
    strcpy(dll_major, "1"); strcpy(dll_minor, "0");
    strcpy(api_major, "3"); strcpy(api_minor, "0");
    return 0;
}

short RP1210_ReadDetailedVersion(short id, char *api, char *dll, char *fw)
{
    pthread_mutex_lock(&lock);
    int ok = client(id) != NULL;
    strcpy(api, "3.0");
    strcpy(dll, "1.0");
    strcpy(fw, usb_present() ? usb.firmware : vehicle_firmware());
    pthread_mutex_unlock(&lock);
    return ok ? 0 : ERR_INVALID_CLIENT_ID;
}
