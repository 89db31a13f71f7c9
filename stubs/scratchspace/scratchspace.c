/*
 * Stand-in for libscratchspace.so, the scratch-space library of the Linux recovery environment: what
 * 006 LanraLio.Util and 019 RecoveryUI.Native (LanraLioNativeFunctions.cs) call through
 * DllImport("scratchspace").
 *
 * It works on the stand-in disks of ../device (the folder $FDE_DEVICE_DIR), which the Windows-side
 * stand-ins (drsp, DRDTL) share. Disks are named by device path (/dev/sda; /dev/FDE is the system disk)
 * or, for SED files, by serial number. Sizes are 512-byte sectors; a software disk's encryptable part is
 * its size less the 4096 sectors the callers take off. Return codes: 1 success, 0 failure (the recovery
 * console's FADataType success/fail); CheckSoftwareEncryption gives 0 no scratch space, 1 full, 2 short.
 */
#include "device.h"

#include <stdio.h>
#include <string.h>

#define SECTOR 512ULL
#define RESERVED 4096ULL

static char decryptSession[600];

static int disk(const char *device, dev_disk *d)
{
    return dev_disk_by_name(device, d) == 0;
}

static unsigned long long amount(const dev_disk *d)
{
    unsigned long long done = (unsigned long long)disk_get(d, "encrypted", 0) / SECTOR;
    unsigned long long room = d->size / SECTOR > RESERVED ? d->size / SECTOR - RESERVED : 0;
    return done < room ? done : room;
}

int CheckSoftwareEncryption(const char *device)
{
    dev_disk d;
    return disk(device, &d) ? disk_scratch(&d) : 0;
}

int CheckIsGPT(const char *device)
{
    dev_disk d;
    return disk(device, &d) && disk_get(&d, "gpt", 0) ? 1 : 0;
}

unsigned long long DiskSize(const char *device)
{
    dev_disk d;
    return disk(device, &d) ? d.size / SECTOR : 0;
}

unsigned long long DiskEncryptionAmount(const char *device)
{
    dev_disk d;
    return disk(device, &d) && disk_scratch(&d) != SCRATCH_NONE ? amount(&d) : 0;
}

int ScratchEncryptionType(const char *device)
{
    dev_disk d;
    return disk(device, &d) && disk_scratch(&d) != SCRATCH_NONE ? (int)disk_get(&d, "type", -1) : -1;
}

int ScratchEncryptionAction(const char *device)   /* a CydaNia.EncryptionStatus value */
{
    dev_disk d;
    return disk(device, &d) && disk_scratch(&d) != SCRATCH_NONE ? (int)disk_get(&d, "status", 0) : -1;
}

int SetScratchEncryptionAction(const char *device, int action)
{
    dev_disk d;
    if (!disk(device, &d) || disk_scratch(&d) == SCRATCH_NONE)
        return 0;
    disk_set(&d, "status", action);
    return 1;
}

int IsFIPSForced(const char *device)
{
    dev_disk d;
    return disk(device, &d) && disk_scratch(&d) != SCRATCH_NONE ? (int)disk_get(&d, "fips", 0) : -1;
}

/* the ForceFIPS file the installer writes on a system SED */
int IsFIPSForcedHardware(void)
{
    dev_disk d;
    int fips = 0;
    if (dev_system_disk(&d) != 0 || !disk_owned(&d) || dt_read(&d, "ForceFIPS", &fips, sizeof fips) <= 0)
        return -1;
    return fips;
}

int GetDiskID(unsigned char *buf, int size, const char *device)
{
    unsigned char id[256];
    dev_disk d;
    int n = disk(device, &d) && disk_scratch(&d) != SCRATCH_NONE ? dt_read(&d, "DiskID", id, sizeof id) : 0;
    if (n <= 0 || !buf || size <= 0)
        return 0;
    memset(buf, 0, size);
    memcpy(buf, id, n < size ? n : size);
    return 1;
}

int GetGroupGUID(unsigned char *buf, int size, const char *device)
{
    char guid[128] = "";
    dev_disk d;
    if (!buf || size <= 0 || !disk(device, &d) || disk_scratch(&d) == SCRATCH_NONE ||
        !disk_gets(&d, "groupguid", guid, sizeof guid))
        return 0;
    memset(buf, 0, size);
    memcpy(buf, guid, strlen(guid) < (size_t)size ? strlen(guid) : (size_t)size);
    return 1;
}

int ReadDriveFileToDisk(const char *file, unsigned char *data, int size, const char *diskSN)
{
    dev_disk d;
    return dev_disk_by_serial(diskSN, &d) == 0 ? dt_read(&d, file, data, size) : 0;
}

int WriteDriveFileToDisk(const char *file, const unsigned char *data, int size, const char *diskSN)
{
    dev_disk d;
    return dev_disk_by_serial(diskSN, &d) == 0 ? dt_write(&d, file, data, size) : 0;
}

/* 2: an SED with this product's preboot, 1: an SED of this product with a full scratch space, 0: none */
int CheckHardwareSignature(const char *device)
{
    char kind[16] = "";
    dev_disk d;
    if (!disk(device, &d) || !disk_owned(&d))
        return 0;
    dev_gets("preboot", "kind", kind, sizeof kind);
    if (d.system && strcmp(kind, "sed") == 0)
        return 2;
    return dt_size(&d, "locale") > 0 ? 1 : 0;
}

int ProvisionDiskWithoutDriver(const char *device, const char *groupGuid, const char *deviceID, const char *diskID,
                               const char *DEK, int sizeOfDEK, int encryptionStatus, int encryptionType,
                               int enableBypass, int enableFips)
{
    dev_disk d;
    return disk(device, &d) && dev_provision(&d, groupGuid, deviceID, diskID, DEK, sizeOfDEK, encryptionStatus,
                                             encryptionType, enableBypass, enableFips);
}

/* one step of decryption through the MAed device of a disk: the sectors still encrypted */
unsigned long long DecryptDiskWithMAed(const char *MAed, const char *originalDisk, int *type, int *action,
                                       unsigned long long *encryptSize)
{
    dev_disk d;
    if (!disk(originalDisk, &d) || disk_scratch(&d) == SCRATCH_NONE)
        return 0;
    snprintf(decryptSession, sizeof decryptSession, "%s", MAed ? MAed : "");
    if (dev_step(&d, 1) == 0)
        disk_set(&d, "status", ST_DECRYPTED);
    unsigned long long left = amount(&d);
    if (type)
        *type = (int)disk_get(&d, "type", -1);
    if (action)
        *action = (int)disk_get(&d, "status", 0);
    if (encryptSize)
        *encryptSize = left;
    return left;
}

void DecryptDiskTearDown(void)
{
    decryptSession[0] = 0;
}

static int unprovision(const char *device, int scratch, int gpt)
{
    dev_disk d;
    if (!disk(device, &d) || disk_scratch(&d) != scratch || (gpt >= 0 && (disk_get(&d, "gpt", 0) != 0) != gpt))
        return 0;
    dev_unprovision(&d);
    if (d.system)
        dev_remove("preboot");
    return 1;
}

int RestoreOriginalMBR(const char *device) { return unprovision(device, SCRATCH_FULL, -1); }
int WipeShortScratchSpace(const char *device) { return unprovision(device, SCRATCH_SHORT, -1); }

int UnprovisionGPTdisk(const char *device)
{
    dev_disk d;
    return disk(device, &d) && unprovision(device, disk_scratch(&d) == SCRATCH_SHORT ? SCRATCH_SHORT : SCRATCH_FULL, 1);
}

/* the preboot's "authenticated" flag */
int ClearAuthFlagDev(const char *device)
{
    dev_disk d;
    if (!disk(device, &d) || disk_scratch(&d) == SCRATCH_NONE)
        return 0;
    disk_set(&d, "authflag", 0);
    return 1;
}

/* the disk key handed to the driver (SetEncryptedDiskKey) */
int DelDEKDev(const char *device)
{
    dev_disk d;
    if (!disk(device, &d) || disk_scratch(&d) == SCRATCH_NONE)
        return 0;
    disk_sets(&d, "driverkey", NULL);
    return 1;
}
