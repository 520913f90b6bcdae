/* Stand-in for the USB-Link 2 adapter (the device): its settings and its configuration protocol,
 * shared by the network stand-in (usblink2-adapter) and the USB one (the RP1210 driver). */
#ifndef ADAPTER_PROTOCOL_H
#define ADAPTER_PROTOCOL_H
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>

typedef struct adapter {
    char serial[64], name[64], firmware[32], app_version[32], ip[32], mask[32], gateway[32];
    char ssid[64], key[128], bt_name[64], default_name[64], micro_ip[32], warranty[32];
    char files[512];            /* folder that transferred files are written to */
    uint8_t mac[6], bt_mac[6];
    int dhcp, device_type, op_mode, frequency, security, key_index, wireless_mode;
    int server_mode, bt_discovery, cable_id, tattle;
    FILE *xfer;                 /* file being received, NULL when none */
    long xfer_len, xfer_got;
    pthread_mutex_t lock;
} adapter_t;

/* Fills the adapter from a settings file of key=value lines; returns 0, or -1 when unreadable. */
int adapter_load(adapter_t *a, const char *path);
/* The full length of the frame that starts buf, 0 while fewer than 4 bytes are at hand. */
size_t frame_length(const uint8_t *buf, size_t have);
/* Answers one whole request frame: the reply goes into out (256 bytes at least); returns its
 * length. *done is set when the request ended a file transfer, whose completion reply the caller
 * sends afterwards with adapter_transfer_done. */
size_t adapter_handle(adapter_t *a, const uint8_t *req, size_t len, uint8_t *out, int *done);
size_t adapter_transfer_done(adapter_t *a, uint8_t *out);
/* The beacon datagram WvlListenerUdp parses; returns its length. */
size_t adapter_beacon(adapter_t *a, char *out, size_t size);

#endif
