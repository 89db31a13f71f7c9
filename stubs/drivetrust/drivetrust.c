/*
 * Stand-in for libdrivetrust.so, the SED (DriveTrust) library of the Linux recovery environment: what
 * 019 RecoveryUI.Native (LanraLioNativeFunctions.cs) and 006 LanraLio.Util call through
 * DllImport("drivetrust").
 *
 * It works on the stand-in disks of ../device (the folder $FDE_DEVICE_DIR): an SED is a disk of kind "sed";
 * its locking owner (none, fde = this product, fde50, drivetrust, thirdparty) is in its state. Disks are
 * named by serial number. Return codes: 1 success / authenticated, 0 failure / not installed (the serial
 * number lists: 0 done, -1 buffer too small).
 */
#include "device.h"

#include <string.h>

static int sed(const char *serial, dev_disk *d)
{
    return dev_disk_by_serial(serial, d) == 0 && dev_is_sed(d);
}

int DTLInstallToDisk(const char *prebootImageFile, const char *diskSN, int bSystemDisk)
{
    dev_disk d;
    return sed(diskSN, &d) && dev_sed_install(&d, prebootImageFile);
}

int DTLUnInstallToDisk(const char *diskSN)
{
    dev_disk d;
    return sed(diskSN, &d) && dev_sed_uninstall(&d);
}

int LanraLioLoginToDisk(const char *diskSN)
{
    dev_disk d;
    return sed(diskSN, &d) && dev_sed_login(&d);
}

/* 1 (authenticated) when this product is installed on the SED */
int DataDiskIsInstalled(const char *diskSN)
{
    dev_disk d;
    return sed(diskSN, &d) && disk_owned(&d);
}

/* 1 (authenticated) when the SED's locking is enabled */
int IsHardwareEnabled(const char *diskSN)
{
    char owner[16] = "";
    dev_disk d;
    if (!sed(diskSN, &d))
        return 0;
    disk_gets(&d, "owner", owner, sizeof owner);
    return owner[0] && strcmp(owner, "none") != 0;
}

/* the serial numbers of the SEDs (only the enabled ones), each ending with a 0 byte, in the buffer (as
   006 SEDUtil reads them): 0 done, -1 when the buffer is too small (byteUsed then tells the size needed) */
static int serials(unsigned char *buf, int length, int *byteUsed, int enabledOnly)
{
    dev_disk all[DEV_MAX_DISKS];
    int n = dev_disks(all, DEV_MAX_DISKS), used = 0;
    for (int i = 0; i < n; i++)
    {
        if (!dev_is_sed(&all[i]) || (enabledOnly && !IsHardwareEnabled(all[i].serial)))
            continue;
        int size = (int)strlen(all[i].serial) + 1;
        if (buf && used + size <= length)
            memcpy(buf + used, all[i].serial, size);
        used += size;
    }
    if (byteUsed)
        *byteUsed = used;
    return used > length ? -1 : 0;
}

int SerialNumberOfDriveTrustDrives(unsigned char *buf, int length, int *byteUsed)
{
    return serials(buf, length, byteUsed, 0);
}

int SerialNumberOfEnabledDriveTrustDrives(unsigned char *buf, int length, int *byteUsed)
{
    return serials(buf, length, byteUsed, 1);
}
