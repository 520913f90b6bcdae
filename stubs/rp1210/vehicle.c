/* Stand-in RP1210 driver, vehicle side: no vehicle bus is played yet, so the vehicle protocols
 * are refused as not supported by this device. */
#include "rp1210.h"

#define ERR_INVALID_PROTOCOL 136

short vehicle_connect(short device, const char *protocol) { (void)device; (void)protocol; return ERR_INVALID_PROTOCOL; }
void vehicle_client(short id, int connected) { (void)id; (void)connected; }
short vehicle_send(short id, const uint8_t *msg, short size) { (void)id; (void)msg; (void)size; return ERR_INVALID_PROTOCOL; }
short vehicle_read(short id, uint8_t *buf, short size, short block) { (void)id; (void)buf; (void)size; (void)block; return -ERR_INVALID_PROTOCOL; }
short vehicle_command(short command, short id, uint8_t *data, short size) { (void)command; (void)id; (void)data; (void)size; return ERR_INVALID_PROTOCOL; }
const char *vehicle_error(short code) { return code == ERR_INVALID_PROTOCOL ? "Protocol not supported" : 0; }
const char *vehicle_firmware(void) { return "1.0"; }
