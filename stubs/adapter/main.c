/*
 * Stand-in for a USB-Link 2 adapter on the network: usblink2-adapter SETTINGS-FILE
 * It sends its beacon every second to 127.0.0.1 port 9297 (as WvlListenerUdp expects) and serves
 * the configuration protocol (protocol.c) on TCP port 1717. Stopping it stops the beacons, so the
 * listeners drop the adapter after their timeout.
 */
#include "protocol.h"
#include <arpa/inet.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <signal.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

static adapter_t adapter;

static void *serve(void *arg)
{
    int s = (int)(intptr_t)arg, one = 1;
    setsockopt(s, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
    uint8_t in[4096], out[300];
    size_t have = 0;
    for (;;) {
        ssize_t got = recv(s, in + have, sizeof in - have, 0);
        if (got <= 0) break;
        have += (size_t)got;
        size_t len;
        while ((len = frame_length(in, have)) && len <= have) {
            int done;
            size_t r = adapter_handle(&adapter, in, len, out, &done);
            if (r) send(s, out, r, MSG_NOSIGNAL);
            if (done) {
                usleep(100000); /* the adapter writes the file before it answers again */
                r = adapter_transfer_done(&adapter, out);
                send(s, out, r, MSG_NOSIGNAL);
            }
            memmove(in, in + len, have - len);
            have -= len;
        }
        if (have == sizeof in) break;
    }
    close(s);
    return NULL;
}

static void *beacon(void *arg)
{
    (void)arg;
    int s = socket(AF_INET, SOCK_DGRAM, 0);
    struct sockaddr_in to = { .sin_family = AF_INET, .sin_port = htons(9297) };
    to.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    char msg[300];
    for (;;) {
        size_t n = adapter_beacon(&adapter, msg, sizeof msg);
        sendto(s, msg, n, 0, (struct sockaddr *)&to, sizeof to);
        sleep(1);
    }
    return NULL;
}

int main(int argc, char **argv)
{
    if (argc < 2 || adapter_load(&adapter, argv[1]) != 0) {
        fprintf(stderr, "usage: %s SETTINGS-FILE (key=value lines: serial, name, ip, ...)\n", argv[0]);
        return 2;
    }
    signal(SIGPIPE, SIG_IGN);
    int l = socket(AF_INET, SOCK_STREAM, 0), one = 1;
    setsockopt(l, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    struct sockaddr_in at = { .sin_family = AF_INET, .sin_port = htons(1717) };
    at.sin_addr.s_addr = htonl(INADDR_ANY);
    if (bind(l, (struct sockaddr *)&at, sizeof at) != 0 || listen(l, 8) != 0) {
        perror("usblink2-adapter: TCP port 1717");
        return 1;
    }
    pthread_t t;
    pthread_create(&t, NULL, beacon, NULL);
    fprintf(stderr, "usblink2-adapter: %s on TCP 1717, beacons to 127.0.0.1:9297\n", adapter.serial);
    for (;;) {
        int s = accept(l, NULL, NULL);
        if (s < 0) continue;
        pthread_create(&t, NULL, serve, (void *)(intptr_t)s);
        pthread_detach(t);
    }
}
