/*
 * Stand-in for the USB-Link 2 adapter (the device): its settings as state and the configuration
 * protocol as USBLink2Client speaks it. A request is 03 03, a big-endian length (of what follows
 * it), the command, the 4-byte client id and the data; a reply is 03 03, the length, the command,
 * the client id, a 2-byte status (0 is success) and the data. Set commands change the state, Get
 * commands answer from it, ApplySettings counts a new tattle tale (so a listener re-reads the
 * adapter), and TransferFile takes an announcement (length, type, name), then the chunks, each
 * acknowledged, and a last reply when the file is whole.
 */
#include "protocol.h"
#include <ctype.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

enum {
    ClientConfigStart = 100, ClientConfigCancel, ClientConfigEnd, ClientConfigApplySettings,
    GetStationName, GetSerialNumber, GetApplicationVersion, GetFirmwareVersion, GetIPAddress,
    GetSubnetMask, GetDefaultGateway, GetDhcpMode, GetSsid, GetOperatingMode,
    GetNetworkAuthentication, GetNetworkKey, GetDataEncryption, SetStationName, SetIPAddress,
    SetSubnetMask, SetDefaultGateway, SetDhcpMode, SetSsid, SetOperatingMode,
    SetNetworkAuthentication, SetNetworkKey, TransferFile = 132, GetMacAddress = 137,
    GetDefaultName, GetMiniIPAddress, GetCableID, GetBluetoothName, GetBluetoothMacAddress,
    GetUsblink2DeviceType, SetBluetoothName, GetBluetoothDiscoveryMode, SetUSBLink2DeviceType,
    GetWirelessMode, SetWirelessMode, GetBIDBluetoothMacAddress, GetBIDWiFiMacAddress,
    SetReset, SetEncryptedNetworkKey, GetWarrantyDate
};

static const char *mode_names[] = { "AdHoc", "Infrastructure", "MicroAP", "WiFiDirect", "None" };

static void parse_mac(uint8_t *mac, const char *s)
{
    unsigned v[6] = { 0 };
    sscanf(s, "%x:%x:%x:%x:%x:%x", &v[0], &v[1], &v[2], &v[3], &v[4], &v[5]);
    for (int i = 0; i < 6; i++) mac[i] = (uint8_t)v[i];
}

static int parse_mode(const char *s)
{
    for (int i = 0; i < 5; i++) if (strcasecmp(s, mode_names[i]) == 0) return i;
    return atoi(s);
}

int adapter_load(adapter_t *a, const char *path)
{
    FILE *f = fopen(path, "r");
    if (!f) return -1;
    memset(a, 0, sizeof *a);
    pthread_mutex_init(&a->lock, NULL);
    strcpy(a->app_version, "1.0.0.0");
    strcpy(a->firmware, "0.016040");
    strcpy(a->warranty, "1/1/2026");
    a->op_mode = 1; a->frequency = 0x10; a->server_mode = 1; a->bt_discovery = 1;
    a->device_type = 1; a->wireless_mode = 1; a->cable_id = 0x493013; a->key_index = 1;
    char line[600];
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *eq = strchr(line, '=');
        if (!eq || line[0] == '#') continue;
        *eq = 0;
        const char *k = line, *v = eq + 1;
#define STR(name, field) else if (strcasecmp(k, name) == 0) snprintf(a->field, sizeof a->field, "%s", v)
#define NUM(name, field) else if (strcasecmp(k, name) == 0) a->field = (int)strtol(v, NULL, 0)
        if (0) {}
        STR("serial", serial); STR("name", name); STR("firmware", firmware); STR("ip", ip);
        STR("mask", mask); STR("gateway", gateway); STR("ssid", ssid); STR("key", key);
        STR("btname", bt_name); STR("defaultname", default_name); STR("microip", micro_ip);
        STR("warranty", warranty); STR("files", files); STR("appversion", app_version);
        NUM("dhcp", dhcp); NUM("devicetype", device_type); NUM("frequency", frequency);
        NUM("security", security); NUM("keyindex", key_index); NUM("wirelessmode", wireless_mode);
        NUM("servermode", server_mode); NUM("discovery", bt_discovery); NUM("cable", cable_id);
        else if (strcasecmp(k, "mode") == 0) a->op_mode = parse_mode(v);
        else if (strcasecmp(k, "mac") == 0) parse_mac(a->mac, v);
        else if (strcasecmp(k, "btmac") == 0) parse_mac(a->bt_mac, v);
    }
    fclose(f);
    return 0;
}

size_t frame_length(const uint8_t *buf, size_t have)
{
    return have < 4 ? 0 : 4 + (size_t)((buf[2] << 8) | buf[3]);
}

static size_t reply(uint8_t *out, int cmd, const uint8_t *client, int status, const void *data, size_t n)
{
    if (n > 245) n = 245;
    size_t len = 7 + n;
    out[0] = 3; out[1] = 3; out[2] = (uint8_t)(len >> 8); out[3] = (uint8_t)len;
    out[4] = (uint8_t)cmd;
    memcpy(out + 5, client, 4);
    out[9] = (uint8_t)(status >> 8); out[10] = (uint8_t)status;
    if (n) memcpy(out + 11, data, n);
    return 11 + n;
}

static size_t reply_str(uint8_t *out, int cmd, const uint8_t *client, const char *s)
{
    return reply(out, cmd, client, 0, s, strlen(s) + 1);
}

static size_t reply_short(uint8_t *out, int cmd, const uint8_t *client, int v)
{
    uint8_t d[2] = { (uint8_t)(v >> 8), (uint8_t)v };
    return reply(out, cmd, client, 0, d, 2);
}

static int get_short(const uint8_t *d, size_t n, int at)
{
    return n >= (size_t)at + 2 ? (int16_t)((d[at] << 8) | d[at + 1]) : 0;
}

static void set_str(char *field, size_t size, const uint8_t *d, size_t n)
{
    if (n >= size) n = size - 1;
    memcpy(field, d, n);
    field[n] = 0;
}

static void warranty_bytes(const char *w, uint8_t *d)
{
    int x = 0, y = 0, year = 0;
    sscanf(w, "%d/%d/%d", &x, &y, &year);
    d[0] = (uint8_t)x; d[1] = (uint8_t)y; d[2] = (uint8_t)year; d[3] = (uint8_t)(year >> 8);
}

/* Takes the announcement or one chunk of a file transfer; returns the reply status. */
static int transfer(adapter_t *a, const uint8_t *d, size_t n, int *done)
{
    if (!a->xfer) {
        if (n < 6) return 1;
        char name[256], path[800];
        a->xfer_len = ((long)d[0] << 24) | (d[1] << 16) | (d[2] << 8) | d[3];
        a->xfer_got = 0;
        set_str(name, sizeof name, d + 6, n - 6);
        for (char *c = name; *c; c++) if (*c == '/' || *c == '\\') *c = '_';
        const char *dir = a->files[0] ? a->files : "/tmp";
        mkdir(dir, 0755);
        snprintf(path, sizeof path, "%s/%s", dir, name[0] ? name : "transfer.bin");
        a->xfer = fopen(path, "wb");
        if (!a->xfer) return 1;
    } else {
        fwrite(d, 1, n, a->xfer);
        a->xfer_got += (long)n;
    }
    if (a->xfer_got >= a->xfer_len) {
        fclose(a->xfer);
        a->xfer = NULL;
        *done = 1;
    }
    return 0;
}

size_t adapter_handle(adapter_t *a, const uint8_t *req, size_t len, uint8_t *out, int *done)
{
    *done = 0;
    if (len < 9 || req[0] != 3 || req[1] != 3) return 0;
    int cmd = req[4];
    const uint8_t *client = req + 5, *d = req + 9;
    size_t n = len - 9;
    uint8_t buf[8];
    size_t r;
    pthread_mutex_lock(&a->lock);
    switch (cmd) {
    case ClientConfigStart: r = reply_short(out, cmd, client, a->server_mode); break;
    case ClientConfigApplySettings: a->tattle++; r = reply(out, cmd, client, 0, NULL, 0); break;
    case ClientConfigCancel: case ClientConfigEnd: r = reply(out, cmd, client, 0, NULL, 0); break;
    case GetStationName: r = reply_str(out, cmd, client, a->name); break;
    case GetSerialNumber: r = reply_str(out, cmd, client, a->serial); break;
    case GetApplicationVersion: r = reply_str(out, cmd, client, a->app_version); break;
    case GetFirmwareVersion: r = reply_str(out, cmd, client, a->firmware); break;
    case GetIPAddress: r = reply_str(out, cmd, client, a->ip); break;
    case GetSubnetMask: r = reply_str(out, cmd, client, a->mask); break;
    case GetDefaultGateway: r = reply_str(out, cmd, client, a->gateway); break;
    case GetSsid: r = reply_str(out, cmd, client, a->ssid); break;
    case GetDefaultName: r = reply_str(out, cmd, client, a->default_name); break;
    case GetMiniIPAddress: r = reply_str(out, cmd, client, a->micro_ip); break;
    case GetBluetoothName: r = reply_str(out, cmd, client, a->bt_name); break;
    case GetDhcpMode: r = reply_short(out, cmd, client, a->dhcp); break;
    case GetNetworkAuthentication: r = reply_short(out, cmd, client, a->security); break;
    case GetUsblink2DeviceType: r = reply_short(out, cmd, client, a->device_type); break;
    case GetWirelessMode: r = reply_short(out, cmd, client, a->wireless_mode); break;
    case GetBluetoothDiscoveryMode: r = reply_short(out, cmd, client, a->bt_discovery); break;
    case GetOperatingMode:
        buf[0] = (uint8_t)(a->op_mode >> 8); buf[1] = (uint8_t)a->op_mode;
        buf[2] = (uint8_t)(a->frequency >> 8); buf[3] = (uint8_t)a->frequency;
        r = reply(out, cmd, client, 0, buf, 4);
        break;
    case GetNetworkKey: {
        uint8_t k[200];
        k[0] = (uint8_t)(a->key_index >> 8); k[1] = (uint8_t)a->key_index;
        size_t kl = strlen(a->key);
        memcpy(k + 2, a->key, kl + 1);
        r = reply(out, cmd, client, 0, k, kl + 3);
        break;
    }
    case GetMacAddress: case GetBIDWiFiMacAddress: r = reply(out, cmd, client, 0, a->mac, 6); break;
    case GetBluetoothMacAddress: case GetBIDBluetoothMacAddress: r = reply(out, cmd, client, 0, a->bt_mac, 6); break;
    case GetCableID:
        buf[0] = (uint8_t)(a->cable_id >> 24); buf[1] = (uint8_t)(a->cable_id >> 16);
        buf[2] = (uint8_t)(a->cable_id >> 8); buf[3] = (uint8_t)a->cable_id;
        r = reply(out, cmd, client, 0, buf, 4);
        break;
    case GetWarrantyDate: warranty_bytes(a->warranty, buf); r = reply(out, cmd, client, 0, buf, 4); break;
    case SetStationName: set_str(a->name, sizeof a->name, d, n); goto ok;
    case SetIPAddress: set_str(a->ip, sizeof a->ip, d, n); goto ok;
    case SetSubnetMask: set_str(a->mask, sizeof a->mask, d, n); goto ok;
    case SetDefaultGateway: set_str(a->gateway, sizeof a->gateway, d, n); goto ok;
    case SetSsid: set_str(a->ssid, sizeof a->ssid, d, n); goto ok;
    case SetBluetoothName: set_str(a->bt_name, sizeof a->bt_name, d, n); goto ok;
    case SetDhcpMode: a->dhcp = get_short(d, n, 0); goto ok;
    case SetNetworkAuthentication: a->security = get_short(d, n, 0); goto ok;
    case SetUSBLink2DeviceType: a->device_type = get_short(d, n, 0); goto ok;
    case SetWirelessMode:
        /* The radio in use decides what the adapter reports itself as: Bluetooth (0, 3, 4) or Wi-Fi (1, 2). */
        a->wireless_mode = get_short(d, n, 0);
        if (a->wireless_mode == 0 || a->wireless_mode == 3 || a->wireless_mode == 4) a->device_type = 2;
        else if (a->wireless_mode == 1 || a->wireless_mode == 2) a->device_type = 1;
        goto ok;
    case SetOperatingMode: a->op_mode = get_short(d, n, 0); a->frequency = get_short(d, n, 2); goto ok;
    case SetNetworkKey: case SetEncryptedNetworkKey:
        if (n < 2) goto fail;
        a->key_index = get_short(d, n, 0);
        set_str(a->key, sizeof a->key, d + 2, n - 2);
        goto ok;
    case TransferFile: r = reply(out, cmd, client, transfer(a, d, n, done), NULL, 0); break;
    ok: r = reply(out, cmd, client, 0, NULL, 0); break;
    fail: default: r = reply(out, cmd, client, 1, NULL, 0); break;
    }
    pthread_mutex_unlock(&a->lock);
    return r;
}

size_t adapter_transfer_done(adapter_t *a, uint8_t *out)
{
    static const uint8_t client[4] = { 0, 0, 0, 128 };
    (void)a;
    return reply(out, TransferFile, client, 0, NULL, 0);
}

size_t adapter_beacon(adapter_t *a, char *out, size_t size)
{
    pthread_mutex_lock(&a->lock);
    /* The listener connects to the address the beacon names: this stand-in is reached on the
     * loopback, so any other configured address is announced as 127.0.0.1. */
    const char *ip = strncmp(a->ip, "127.", 4) == 0 ? a->ip : "127.0.0.1";
    int n = snprintf(out, size, "%s\001%s\001%s\001%d\001%d", ip, a->serial, a->name, a->tattle, a->server_mode);
    pthread_mutex_unlock(&a->lock);
    return (size_t)n;
}
