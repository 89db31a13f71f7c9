/*
 * Stand-in for DRDTL.dll, the product's SED (DriveTrust) library on Windows: what 003 DrAService (through
 * 014 LanraLio.Native), 014 Disks, 016 PreinstallCheck/Upgrade and 019 NativeWindowsLib/DecryptDiskOnWindows
 * call. Mono loads libDRDTL.so for DllImport("DRDTL.dll").
 *
 * It works on the stand-in disks of ../device (the folder $FDE_DEVICE_DIR): an SED is a disk of kind "sed";
 * its locking owner is in its state: none, fde (this product), fde50 (an older version of it), drivetrust
 * (the DriveTrust product, which this version does not take over) or thirdparty. Disks are given by index.
 * Return codes: 1 success, 0 failure.
 */
#include "device.h"

#include <stdlib.h>
#include <string.h>

static int sed(int index, dev_disk *d, char *owner, int size)
{
    if (dev_disk_by_index(index, d) != 0 || !dev_is_sed(d))
        return 0;
    owner[0] = 0;
    disk_gets(d, "owner", owner, size);
    return 1;
}

static int count(const char *owner)
{
    dev_disk all[DEV_MAX_DISKS];
    char value[16];
    int n = dev_disks(all, DEV_MAX_DISKS), found = 0;
    for (int i = 0; i < n; i++)
        if (sed(all[i].index, &all[i], value, sizeof value) && strcmp(value, owner) == 0)
            found++;
    return found;
}

unsigned char IsHardwareSupported(int diskIndex)
{
    dev_disk d;
    char owner[16];
    return (unsigned char)sed(diskIndex, &d, owner, sizeof owner);
}

unsigned char IsHardwareEnabled(int diskIndex)
{
    dev_disk d;
    char owner[16];
    return sed(diskIndex, &d, owner, sizeof owner) && owner[0] && strcmp(owner, "none") != 0;
}

unsigned char Is3rdPartyInstalledOnDisk(int diskIndex)
{
    dev_disk d;
    char owner[16];
    return sed(diskIndex, &d, owner, sizeof owner) && strcmp(owner, "thirdparty") == 0;
}

/* 0 unlocked, 1 locked by this product, 2 locked by something else; -1 not an SED */
int GetIs3rdPartyInstalledOnDisk(unsigned int diskIndex)
{
    dev_disk d;
    char owner[16];
    if (!sed((int)diskIndex, &d, owner, sizeof owner))
        return -1;
    return strcmp(owner, "none") == 0 ? 0 : strcmp(owner, "fde") == 0 ? 1 : 2;
}

/* the SED carries the signature of an older version of this product */
unsigned char HasFDESystemHardwareSignature(const char *device)
{
    dev_disk d;
    char owner[16];
    return dev_disk_by_name(device, &d) == 0 && sed(d.index, &d, owner, sizeof owner) && strcmp(owner, "fde50") == 0;
}

int IsFDE6ExcludedDriveTrustDisk(int diskIndex)
{
    dev_disk d;
    char owner[16];
    return sed(diskIndex, &d, owner, sizeof owner) && strcmp(owner, "drivetrust") == 0;
}

int NumberOfFDE6ExcludedDriveTrustDisk(void) { return count("drivetrust"); }
int NumberOf3rdPartyInstalledDisks(void) { return count("thirdparty"); }

int IsDriveASED(const char *serial)
{
    dev_disk d;
    return dev_disk_by_serial(serial, &d) == 0 && dev_is_sed(&d);
}

/* the disk's serial number; Mono frees the returned string */
char *ReadPhysicalDriveInNTWithZeroRights(int disk)
{
    dev_disk d;
    return strdup(dev_disk_by_index(disk, &d) == 0 ? d.serial : "");
}

int LanraLioLoginByID(int diskIndex)
{
    dev_disk d;
    return dev_disk_by_index(diskIndex, &d) == 0 && dev_sed_login(&d);
}

int DTLInstallByID(int diskIndex, int bSystemDisk)
{
    dev_disk d;
    return dev_disk_by_index(diskIndex, &d) == 0 && dev_sed_install(&d, NULL);
}

int DTLUnInstallByID(int diskIndex)
{
    dev_disk d;
    return dev_disk_by_index(diskIndex, &d) == 0 && dev_sed_uninstall(&d);
}

int DTLInstallPrebootByID(int diskIndex, const char *prebootImage, int bSystemDisk)
{
    dev_disk d;
    return dev_disk_by_index(diskIndex, &d) == 0 && prebootImage && *prebootImage && dev_sed_install(&d, prebootImage);
}
