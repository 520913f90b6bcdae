/* Stand-in RP1210 driver: what rp1210.c hands to the vehicle bus (vehicle.c). */
#ifndef RP1210_STANDIN_H
#define RP1210_STANDIN_H
#include <stdint.h>

/* 0 when the device and protocol can be connected, else an RP1210 error code. */
short vehicle_connect(short device, const char *protocol);
/* A vehicle client id comes (connected 1) or goes (0). */
void vehicle_client(short id, int connected);
short vehicle_send(short id, const uint8_t *msg, short size);
short vehicle_read(short id, uint8_t *buf, short size, short block);
short vehicle_command(short command, short id, uint8_t *data, short size);
/* An Ioctl of a vehicle client: in is the parameter list (count, then the parameter/value pairs). */
short vehicle_ioctl(short id, uint32_t command, void *in, void *out);
/* The text of a vehicle-side error code, NULL when unknown. */
const char *vehicle_error(short code);
const char *vehicle_firmware(void);

#endif
