/*
 * Stand-in for killdevice.dll, which FDE for BitLocker (001 FdeForBitlockerService) calls when the policy
 * server orders a kill. Mono loads libkilldevice.so for DllImport("killdevice.dll").
 *
 * It works on the stand-in disks of ../device (the folder $FDE_DEVICE_DIR): the disk's keys and
 * scratch-space files are wiped and the device is marked killed (the "device" file, events.log).
 * Returns 0 when done, -1 for a wrong authorization GUID, -101 for an unknown disk.
 */
#include "device.h"

#include <string.h>

static const char killGuid[] = "{E958E5A1-4FB9-491c-9214-B1C5090C7E75}";

int KillDevice(const char *guid, int disk)
{
    dev_disk d;
    if (!guid || strcmp(guid, killGuid) != 0)
        return -1;
    if (dev_disk_by_index(disk, &d) != 0)
        return DEV_NO_DISK;
    dev_kill_disk(&d, 0);
    dev_set("device", "killed", 1);
    dev_event("device killed (BitLocker), disk %d", disk);
    return 0;
}
