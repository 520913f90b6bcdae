/*
 * Stand-in RP1210 driver, vehicle side: the truck the adapter's cable is plugged into, with a
 * J1939 bus (250 kbit/s) and a J1708 bus. Two modules sit on both: the engine (J1939 address 0,
 * J1708 MID 128) and the brakes (address 11, MID 136). A client of device 1 or 2 (the vendor
 * INI's two devices, both this adapter) and "J1939" or "J1708" (text after ':' such as
 * "Channel=1;Baud=Auto" is taken as given) joins that bus while the USB adapter is plugged in
 * (USBLINK2_USB_ADAPTER); a client of "NULL" joins none and serves the config Ioctl.
 * - Each second the modules broadcast a few frames computed from the truck's state (engine speed,
 *   coolant, road speed, brakes).
 * - The modules answer requests from what they hold: J1939 requests (PGN 59904) for the VIN
 *   (65260), the component identification (65259, make*model*serial) and the software
 *   identification (65242); J1708 requests (PID 0 to all, PID 128 to one MID) for PIDs 243
 *   (component identification), 237 (VIN) and 234 (software). J1939 answers longer than a frame
 *   go by the transport protocol (BAM to all, RTS/CTS to an address a client protected) and reach
 *   the clients whole.
 * - Commands: 3 / 17 open / close the client's filters (closed at connect), 16 echo (on: a client
 *   reads its own messages back, and every message read has the echo byte), 19 protect a J1939
 *   address (claimed on the bus), 45 the connection speed as text.
 * - Ioctls: 0x10002 the adapter's config (0x10000 device type, 0x10001 cable ID, from its
 *   settings), 0x10000 / 0x10001 get / clear (and get) the J1939 bus statistics, counted from
 *   the frames the bus carried while clients were on it; loads are of the last whole second, the
 *   error counts stay 0 (this bus has no faults).
 * Every message read starts with a 4-byte big-endian millisecond timestamp.
 */
#include "rp1210.h"
#include "protocol.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>

#define MAX_CLIENTS 16
#define ERR_INVALID_DEVICE 134
#define ERR_INVALID_PROTOCOL 136
#define ERR_HARDWARE_NOT_RESPONDING 142
#define ERR_COMMAND_NOT_SUPPORTED 143
#define ERR_ADDRESS_CLAIM_FAILED 146
#define ERR_MESSAGE_NOT_SENT 159

#define IOCTL_GET_BUS_STATS 0x10000
#define IOCTL_CLEAR_BUS_STATS 0x10001
#define IOCTL_GET_PROTOCOL_CONFIG 0x10002

enum { NONE, J1939, J1708, BUSES };
enum { TX, RX };
/* Bus statistics parameters, as NS_RP1210API.BusStatsParams numbers them. */
enum { TX_OK = 13, RX_OK = 14, TX_MSG = 20, RX_MSG = 21, BUS_LOAD = 80,
       RX_BUS_LOAD, TX_BUS_LOAD, CLIENT_TX_BUS_LOAD, NETWORK_CONNECTED, NUMBER_OF_ACTIVE_NETWORKS };

typedef struct { uint32_t parameter, value; } sconfig_t;
typedef struct { uint32_t count; sconfig_t *list; } sconfig_list_t;

typedef struct { uint8_t sa, mid; int vin; const char *make, *model, *serial, *software; } module_t;

/* The truck. */
static const char *vin = "1XKAD49X5NJ456789";
static const module_t modules[] = {
    { 0x00, 0x80, 1, "ENGCO", "EX15", "79654321", "04.02.11" },
    { 0x0B, 0x88, 0, "BRKCO", "ABS6", "B2200917", "2.30" },
};
#define MODULES (int)(sizeof modules / sizeof modules[0])
static const int rpm = 650, coolant_c = 85, speed_kmh = 0;

typedef struct message { struct message *next; size_t len; uint8_t data[]; } message_t;
/* Counts of the current and the last whole second. */
typedef struct { long sec; unsigned cur, prev; } rate_t;

typedef struct {
    int used, bus, echo, pass, sa, cable, device_type;
    rate_t tx_bytes;
    message_t *head, *tail;
} vclient_t;

typedef struct {
    int clients;
    long next;                          /* when the next broadcast is due (ms) */
    unsigned frames[2], messages[2];    /* TX / RX since cleared */
    rate_t bits, bytes[2];
} bus_t;

static vclient_t clients[MAX_CLIENTS];
static bus_t buses[BUSES];
static __thread const char *connecting;   /* the protocol vehicle_connect passed, for vehicle_client */
static pthread_mutex_t vlock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t arrived = PTHREAD_COND_INITIALIZER;

static long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000L + t.tv_nsec / 1000000L;
}

static unsigned rate(rate_t *r, long sec, unsigned add)
{
    if (sec != r->sec) { r->prev = sec == r->sec + 1 ? r->cur : 0; r->cur = 0; r->sec = sec; }
    r->cur += add;
    return r->prev;
}

static int bus_of(const char *protocol)
{
    size_t n = strcspn(protocol, ":");
    if (n == 5 && strncasecmp(protocol, "J1939", 5) == 0) return J1939;
    if (n == 5 && strncasecmp(protocol, "J1708", 5) == 0) return J1708;
    if (n == 4 && strncasecmp(protocol, "NULL", 4) == 0) return NONE;
    return -1;
}

static const char *adapter_settings(void)
{
    const char *path = getenv("USBLINK2_USB_ADAPTER");
    struct stat st;
    return (path && stat(path, &st) == 0) ? path : NULL;
}

/* One frame (J1939: 8 data bytes, J1708: a whole message) on a bus. */
static void frame(int bus, int dir, int bytes)
{
    long sec = now_ms() / 1000;
    buses[bus].frames[dir]++;
    rate(&buses[bus].bits, sec, 67 + 8 * bytes);
    rate(&buses[bus].bytes[dir], sec, bytes);
}

/* Whether a J1939 address is taken, by a module or by a client's protected address. */
static int present(int sa)
{
    for (int i = 0; i < MODULES; i++) if (modules[i].sa == sa) return 1;
    for (int i = 0; i < MAX_CLIENTS; i++) if (clients[i].used && clients[i].bus == J1939 && clients[i].sa == sa) return 1;
    return 0;
}

/* Carries a J1939 message of n bytes to da; returns 0 when no one takes an RTS/CTS session. */
static int carry(int dir, int n, int da)
{
    if (n <= 8) { frame(J1939, dir, 8); return 1; }
    frame(J1939, dir, 8);                               /* TP.CM BAM or RTS */
    if (da != 0xFF && !present(da)) return 0;
    if (da != 0xFF) frame(J1939, !dir, 8);              /* CTS */
    for (int i = 0; i < (n + 6) / 7; i++) frame(J1939, dir, 8);
    if (da != 0xFF) frame(J1939, !dir, 8);              /* end of message acknowledge */
    return 1;
}

static void push(vclient_t *c, const uint8_t *data, size_t len, int echo)
{
    message_t *m = malloc(sizeof *m + len + 5);
    uint32_t ms = (uint32_t)now_ms();
    size_t h = c->echo ? 5 : 4;
    m->next = NULL;
    m->len = len + h;
    m->data[0] = (uint8_t)(ms >> 24); m->data[1] = (uint8_t)(ms >> 16);
    m->data[2] = (uint8_t)(ms >> 8); m->data[3] = (uint8_t)ms;
    m->data[4] = (uint8_t)echo;
    memcpy(m->data + h, data, len);
    if (c->tail) c->tail->next = m; else c->head = m;
    c->tail = m;
}

/* A message as the clients of a bus read it; the sending client gets it back when echo is on. */
static void deliver(int bus, const uint8_t *data, size_t len, int from)
{
    buses[bus].messages[from < 0 ? RX : TX]++;
    for (int i = 0; i < MAX_CLIENTS; i++) {
        vclient_t *c = &clients[i];
        if (!c->used || c->bus != bus) continue;
        if (i == from) { if (c->echo) push(c, data, len, 1); }
        else if (c->pass) push(c, data, len, 0);
    }
    pthread_cond_broadcast(&arrived);
}

static void j1939(uint32_t pgn, int priority, int sa, int da, const uint8_t *data, int n, int from)
{
    uint8_t m[1800];
    m[0] = (uint8_t)pgn; m[1] = (uint8_t)(pgn >> 8); m[2] = (uint8_t)(pgn >> 16);
    m[3] = (uint8_t)priority; m[4] = (uint8_t)sa; m[5] = (uint8_t)da;
    memcpy(m + 6, data, (size_t)n);
    deliver(J1939, m, (size_t)n + 6, from);
}

static void j1708(const uint8_t *data, int n, int from)
{
    frame(J1708, from < 0 ? RX : TX, n);
    deliver(J1708, data, (size_t)n, from);
}

/* A module's answer to a J1939 request; 0 bytes when it does not hold the PGN. */
static int j1939_answer(const module_t *m, uint32_t pgn, uint8_t *out)
{
    switch (pgn) {
    case 65260: return m->vin ? sprintf((char *)out, "%s*", vin) : 0;
    case 65259: return sprintf((char *)out, "%s*%s*%s", m->make, m->model, m->serial);
    case 65242: out[0] = 1; return 1 + sprintf((char *)out + 1, "%s*", m->software);
    }
    return 0;
}

/* A module's J1708 message with one parameter; 0 bytes when it does not hold the PID. */
static int j1708_answer(const module_t *m, int pid, uint8_t *out)
{
    int n;
    out[0] = m->mid; out[1] = (uint8_t)pid;
    switch (pid) {
    case 243: out[3] = m->mid; n = 1 + sprintf((char *)out + 4, "%s*%s*%s*", m->make, m->model, m->serial); break;
    case 237: if (!m->vin) return 0; n = sprintf((char *)out + 3, "%s", vin); break;
    case 234: n = sprintf((char *)out + 3, "%s", m->software); break;
    default: return 0;
    }
    out[2] = (uint8_t)n;
    return 3 + n;
}

static void answer_j1939(int requester, int da, uint32_t pgn)
{
    uint8_t out[256];
    for (int i = 0; i < MODULES; i++) {
        int n;
        if ((da != 0xFF && da != modules[i].sa) || (n = j1939_answer(&modules[i], pgn, out)) == 0) continue;
        int to = da == 0xFF ? 0xFF : requester;
        if (carry(RX, n, to)) j1939(pgn, 6, modules[i].sa, to, out, n, -1);
    }
}

/* The J1587 requests in a J1708 message: PID 0 (a PID, to all) and PID 128 (a PID and a MID). */
static void answer_j1708(const uint8_t *msg, int size)
{
    uint8_t out[256];
    for (int i = 1; i < size;) {
        int pid = msg[i], want = -1, mid = -1;
        if (pid == 0 && i + 1 < size) want = msg[i + 1];
        else if (pid == 128 && i + 2 < size) { want = msg[i + 1]; mid = msg[i + 2]; }
        for (int k = 0; want >= 0 && k < MODULES; k++) {
            int n;
            if ((mid < 0 || mid == modules[k].mid) && (n = j1708_answer(&modules[k], want, out)) > 0) j1708(out, n, -1);
        }
        if (pid < 128) i += 2;
        else if (pid < 192) i += 3;
        else if (pid < 254 && i + 1 < size) i += 2 + msg[i + 1];
        else break;
    }
}

/* The broadcasts that fell due on the buses with clients. */
static void tick(void)
{
    long now = now_ms();
    for (int b = J1939; b < BUSES; b++) {
        bus_t *bus = &buses[b];
        if (!bus->clients) continue;
        if (now - bus->next > 5000) bus->next = now;
        for (; now >= bus->next; bus->next += 1000) {
            if (b == J1939) {
                uint8_t eec1[8] = { 0xF0, 125, 125 + 8, (uint8_t)(rpm * 8), (uint8_t)(rpm * 8 >> 8), 0, 0xFF, 0xFF };
                uint8_t et1[8] = { (uint8_t)(coolant_c + 40), 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                uint8_t ebc1[8] = { 0xC0, 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                frame(J1939, RX, 8); j1939(61444, 3, 0x00, 0xFF, eec1, 8, -1);
                frame(J1939, RX, 8); j1939(65262, 6, 0x00, 0xFF, et1, 8, -1);
                frame(J1939, RX, 8); j1939(61441, 6, 0x0B, 0xFF, ebc1, 8, -1);
            } else {
                int mph2 = speed_kmh * 2 * 1000 / 1609, rpm4 = rpm * 4, coolant_f = coolant_c * 9 / 5 + 32;
                uint8_t engine[] = { 0x80, 84, (uint8_t)mph2, 190, (uint8_t)rpm4, (uint8_t)(rpm4 >> 8), 110, (uint8_t)coolant_f };
                uint8_t brakes[] = { 0x88, 70, 0x00 };
                j1708(engine, sizeof engine, -1);
                j1708(brakes, sizeof brakes, -1);
            }
        }
    }
}

static void clear(vclient_t *c)
{
    while (c->head) { message_t *m = c->head; c->head = m->next; free(m); }
    c->tail = NULL;
}

short vehicle_connect(short device, const char *protocol)
{
    if (device != 1 && device != 2) return ERR_INVALID_DEVICE;
    if (!protocol || bus_of(protocol) < 0) return ERR_INVALID_PROTOCOL;
    if (!adapter_settings()) return ERR_HARDWARE_NOT_RESPONDING;
    connecting = protocol;
    return 0;
}

void vehicle_client(short id, int connected)
{
    if (id < 0 || id >= MAX_CLIENTS) return;
    pthread_mutex_lock(&vlock);
    vclient_t *c = &clients[id];
    if (c->used) buses[c->bus].clients--;
    clear(c);
    memset(c, 0, sizeof *c);
    if (connected && connecting) {
        adapter_t a;
        const char *path = adapter_settings();
        c->used = 1;
        c->bus = bus_of(connecting);
        c->sa = -1;
        if (path && adapter_load(&a, path) == 0) { c->cable = a.cable_id; c->device_type = a.device_type; }
        if (buses[c->bus].clients++ == 0) buses[c->bus].next = now_ms();
        connecting = NULL;
    }
    pthread_cond_broadcast(&arrived);
    pthread_mutex_unlock(&vlock);
}

short vehicle_send(short id, const uint8_t *msg, short size)
{
    pthread_mutex_lock(&vlock);
    vclient_t *c = &clients[id];
    short r = 0;
    tick();
    if (!c->used || c->bus == NONE || !msg) r = ERR_INVALID_PROTOCOL;
    else if (c->bus == J1708) {
        if (size < 2) r = ERR_MESSAGE_NOT_SENT;
        else { j1708(msg + 1, size - 1, id); answer_j1708(msg + 1, size - 1); }
    } else {
        uint32_t pgn = msg[0] | msg[1] << 8 | (uint32_t)msg[2] << 16;
        int sa = msg[4], da = msg[5], n = size - 6;
        if (size < 6) r = ERR_MESSAGE_NOT_SENT;
        else if (!carry(TX, n, da)) r = ERR_MESSAGE_NOT_SENT;
        else {
            rate(&c->tx_bytes, now_ms() / 1000, (unsigned)n);
            j1939(pgn, msg[3] & 7, sa, da, msg + 6, n, id);
            if ((pgn & 0x3FF00) == 59904 && n >= 3) answer_j1939(sa, da, msg[6] | msg[7] << 8 | (uint32_t)msg[8] << 16);
        }
    }
    pthread_mutex_unlock(&vlock);
    return r;
}

short vehicle_read(short id, uint8_t *buf, short size, short block)
{
    pthread_mutex_lock(&vlock);
    vclient_t *c = &clients[id];
    short n = 0;
    for (;;) {
        tick();
        if (!c->used) break;
        if (c->head) {
            message_t *m = c->head;
            c->head = m->next;
            if (!c->head) c->tail = NULL;
            n = (short)(m->len < (size_t)size ? m->len : (size_t)size);
            memcpy(buf, m->data, (size_t)n);
            free(m);
            break;
        }
        if (!block) break;
        long wait = c->bus == NONE ? 1000 : buses[c->bus].next - now_ms();
        struct timespec t;
        clock_gettime(CLOCK_REALTIME, &t);
        t.tv_nsec += (wait < 1 ? 1 : wait) * 1000000L;
        t.tv_sec += t.tv_nsec / 1000000000L;
        t.tv_nsec %= 1000000000L;
        pthread_cond_timedwait(&arrived, &vlock, &t);
    }
    pthread_mutex_unlock(&vlock);
    return n;
}

short vehicle_command(short command, short id, uint8_t *data, short size)
{
    pthread_mutex_lock(&vlock);
    vclient_t *c = &clients[id];
    short r = 0;
    switch (command) {
    case 3: c->pass = 1; break;                         /* all filters to pass */
    case 17: c->pass = 0; break;                        /* all filters to discard */
    case 16:                                            /* echo transmitted messages */
        if (size < 1 || !data) r = ERR_COMMAND_NOT_SUPPORTED; else c->echo = data[0] != 0;
        break;
    case 19:                                            /* protect J1939 address */
        if (c->bus != J1939 || size < 10 || !data) r = ERR_COMMAND_NOT_SUPPORTED;
        else if (c->sa != data[0] && present(data[0])) r = ERR_ADDRESS_CLAIM_FAILED;
        else {
            c->sa = data[0];
            frame(J1939, TX, 8);
            j1939(60928, 6, c->sa, 0xFF, data + 1, 8, id);
        }
        break;
    case 45:                                            /* protocol connection speed */
        if (c->bus == NONE || size < 7 || !data) r = ERR_COMMAND_NOT_SUPPORTED;
        else snprintf((char *)data, (size_t)size, "%d", c->bus == J1939 ? 250000 : 9600);
        break;
    default: r = ERR_COMMAND_NOT_SUPPORTED;
    }
    pthread_mutex_unlock(&vlock);
    return r;
}

short vehicle_ioctl(short id, uint32_t command, void *in, void *out)
{
    (void)out;
    sconfig_list_t *l = in;
    pthread_mutex_lock(&vlock);
    vclient_t *c = &clients[id];
    bus_t *b = &buses[J1939];
    long sec = now_ms() / 1000;
    short r = 0;
    tick();
    if (command == IOCTL_GET_PROTOCOL_CONFIG && l) {
        for (uint32_t i = 0; i < l->count; i++)
            l->list[i].value = l->list[i].parameter == 0x10000 ? (uint32_t)c->device_type
                             : l->list[i].parameter == 0x10001 ? (uint32_t)c->cable : 0;
    } else if ((command == IOCTL_GET_BUS_STATS || command == IOCTL_CLEAR_BUS_STATS) && c->bus == J1939) {
        if (command == IOCTL_CLEAR_BUS_STATS) {
            memset(b->frames, 0, sizeof b->frames);
            memset(b->messages, 0, sizeof b->messages);
        }
        for (uint32_t i = 0; l && i < l->count; i++) {
            uint32_t v = 0;
            switch (l->list[i].parameter) {
            case TX_OK: v = b->frames[TX]; break;
            case RX_OK: v = b->frames[RX]; break;
            case TX_MSG: v = b->messages[TX]; break;
            case RX_MSG: v = b->messages[RX]; break;
            case NETWORK_CONNECTED: v = 1; break;
            case NUMBER_OF_ACTIVE_NETWORKS: v = (buses[J1939].clients > 0) + (buses[J1708].clients > 0); break;
            case BUS_LOAD: v = rate(&b->bits, sec, 0) * 100 / 250000; break;
            case RX_BUS_LOAD: v = rate(&b->bytes[RX], sec, 0) / 1000; break;
            case TX_BUS_LOAD: v = rate(&b->bytes[TX], sec, 0) / 1000; break;
            case CLIENT_TX_BUS_LOAD: v = rate(&c->tx_bytes, sec, 0) / 1000; break;
            }
            l->list[i].value = v;
        }
    } else {
        r = ERR_COMMAND_NOT_SUPPORTED;
    }
    pthread_mutex_unlock(&vlock);
    return r;
}

const char *vehicle_error(short code)
{
    switch (code) {
    case ERR_INVALID_DEVICE: return "Invalid device";
    case ERR_INVALID_PROTOCOL: return "Protocol not supported";
    case ERR_COMMAND_NOT_SUPPORTED: return "Command not supported";
    case ERR_ADDRESS_CLAIM_FAILED: return "Address claim failed";
    case ERR_MESSAGE_NOT_SENT: return "Message not sent";
    }
    return 0;
}

const char *vehicle_firmware(void) { return "1.0"; }
