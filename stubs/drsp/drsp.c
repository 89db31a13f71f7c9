/*
 * Stand-in for drsp.dll, the product's disk library on Windows (the scratch space and the disk driver):
 * what 003 DrAService/FullDiskEncryption/ProvisionDisk, 006 LanraLioScratchSpace, 014 LanraLio.Native and
 * Disks, 015 IntelRST, 016 PreinstallCheck/Upgrade and 019 NativeWindowsLib call. Mono loads libdrsp.so
 * for DllImport("drsp.dll").
 *
 * It works on the stand-in disks of ../device (the folder $FDE_DEVICE_DIR): scratch-space files, per-disk
 * flags, keys and encryption progress. Disks are given by index (or by name where the callers pass one,
 * e.g. \\.\PHYSICALDRIVE1). Return codes are those of DrAService.eDLLReturnCode (0 or a negative code)
 * unless the callers show otherwise (noted at each entry point). EncryptBlock/DecryptBlock move a disk's
 * encrypted part by 1/100 of the disk a call.
 */
#define _GNU_SOURCE
#include "device.h"

#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define DISK(i) dev_disk d; if (dev_disk_by_index((i), &d) != 0) return DEV_NO_DISK
#define SCRATCH(err) if (disk_scratch(&d) == SCRATCH_NONE) return (err)

static const char killGuid[] = "{E9DA18B0-B253-4fb0-B251-E820F038CE12}";
static const char resetGuid[] = "{6966BC47-6D6E-215e-8AB9-4EA4AD35D481}";
static const char uninstallGuid[] = "{FB9E6139-C86E-4e87-A1A8-649692A46B54}";

static int magic(const unsigned char *bytes, const char *expected)
{
    char guid[40];
    dev_guid(bytes, guid, sizeof guid);
    return strcmp(guid, expected) == 0;
}

static int system_index(void)
{
    dev_disk d;
    return dev_system_disk(&d) == 0 ? d.index : -1;
}

/* ---- device ---- */

void KillDevice(const unsigned char *guid, int reason)
{
    dev_disk d;
    if (!magic(guid, killGuid) || dev_system_disk(&d) != 0)
        return;
    dev_kill_disk(&d, reason);
    dev_set("device", "killed", 1);
    dev_set("device", "killreason", reason);
    dev_event("device killed, reason %d", reason);
}

void KillDeviceToDisk(const unsigned char *guid, int disk, const char *diskSN, int bSoftware, int reason)
{
    dev_disk d;
    if (!magic(guid, killGuid))
        return;
    if (dev_disk_by_index(disk, &d) == 0 || dev_disk_by_serial(diskSN, &d) == 0)
        dev_kill_disk(&d, reason);
}

void DeviceReset(const unsigned char *guid)
{
    if (!magic(guid, resetGuid))
        return;
    dev_set("device", "resets", dev_get("device", "resets", 0) + 1);
    dev_event("device reset (restart) requested");
}

void DeviceShutdown(const unsigned char *guid)
{
    if (!magic(guid, resetGuid))
        return;
    dev_set("device", "shutdowns", dev_get("device", "shutdowns", 0) + 1);
    dev_event("device shutdown (lock) requested");
}

int FindPrimaryDisk(void) { return system_index(); }

/* the disks are numbered 0 to this less one */
int FindNumberOfDisks(void)
{
    dev_disk all[DEV_MAX_DISKS];
    int n = dev_disks(all, DEV_MAX_DISKS);
    return n < 0 ? 0 : n;
}
int GetAutoRepairFlag(void) { return (int)dev_get("device", "autorepair", 1); }   /* PrebootStatus: 1 Authorized */
int GetActiveScratchFlag(void) { return (int)dev_get("device", "activescratch", 0); }
int SetActiveScratchFlag(int flag) { dev_set("device", "activescratch", flag); return DEV_OK; }
int EnableBypass(void) { dev_set("device", "bypass", 1); return DEV_OK; }
int DisableBypass(void) { dev_set("device", "bypass", 0); return DEV_OK; }
int setIsHardwareRegistry(int isHardware) { dev_set("device", "ishardware", isHardware); return DEV_OK; }
int setPrograms(void) { dev_set("device", "programs", 1); return DEV_OK; }

int IsBypassEnabled(void)
{
    dev_disk d;
    if (dev_get("device", "bypass", 0))
        return 1;
    return dev_system_disk(&d) == 0 && disk_scratch(&d) != SCRATCH_NONE && disk_get(&d, "bypass", 0) ? 1 : 0;
}

void SetTimeZone(int timeZoneOffset)
{
    dev_disk d;
    if (dev_system_disk(&d) == 0 && disk_scratch(&d) != SCRATCH_NONE)
        disk_set(&d, "timezone", timeZoneOffset);
}

/* number of disks with a software scratch space */
int SoftwareEnabled(void)
{
    dev_disk all[DEV_MAX_DISKS];
    int n = dev_disks(all, DEV_MAX_DISKS), count = 0;
    for (int i = 0; i < n; i++)
        count += disk_scratch(&all[i]) != SCRATCH_NONE;
    return count;
}

/* SEDs DriveTrust can use (not locked by another product) */
int IsDriveTrust(void)
{
    dev_disk all[DEV_MAX_DISKS];
    char owner[16];
    int n = dev_disks(all, DEV_MAX_DISKS), count = 0;
    for (int i = 0; i < n; i++)
    {
        owner[0] = 0;
        disk_gets(&all[i], "owner", owner, sizeof owner);
        count += dev_is_sed(&all[i]) && (strcmp(owner, "none") == 0 || strcmp(owner, "fde") == 0);
    }
    return count;
}

unsigned int GetIntelRSTCount(void)
{
    dev_disk all[DEV_MAX_DISKS];
    int n = dev_disks(all, DEV_MAX_DISKS);
    unsigned int count = 0;
    for (int i = 0; i < n; i++)
        count += strcmp(all[i].kind, "rst") == 0;
    return count;
}

/* FIPS self-test of the crypto module beside this library (libMAFips.so): SHA-256 known answer; 1 good */
int IsFIPSGood(void)
{
    static const unsigned char abc[32] = {
        0xba, 0x78, 0x16, 0xbf, 0x8f, 0x01, 0xcf, 0xea, 0x41, 0x41, 0x40, 0xde, 0x5d, 0xae, 0x22, 0x23,
        0xb0, 0x03, 0x61, 0xa3, 0x96, 0x17, 0x7a, 0x9c, 0xb4, 0x10, 0xff, 0x61, 0xf2, 0x00, 0x15, 0xad };
    Dl_info self;
    char path[600];
    unsigned char hash[32];
    if (!dladdr((void *)IsFIPSGood, &self) || !self.dli_fname)
        return 0;
    snprintf(path, sizeof path, "%s", self.dli_fname);
    char *slash = strrchr(path, '/');
    snprintf(slash ? slash + 1 : path, sizeof path - (slash ? (size_t)(slash + 1 - path) : 0), "libMAFips.so");
    void *lib = dlopen(path, RTLD_NOW | RTLD_LOCAL);
    void (*sha256)(const unsigned char *, int, unsigned char *) = lib ? (void (*)(const unsigned char *, int, unsigned char *))dlsym(lib, "sha256") : NULL;
    int good = 0;
    if (sha256)
    {
        sha256((const unsigned char *)"abc", 3, hash);
        good = memcmp(hash, abc, sizeof abc) == 0;
    }
    if (lib)
        dlclose(lib);
    return good;
}

/* ---- scratch-space files: bytes read/written, 0 when the file does not exist ---- */

int ReadServerDataLength(void)
{
    DISK(system_index());
    return dt_size(&d, "ServerData");
}

int ReadDTFile(const char *file, unsigned char *data, int size)
{
    DISK(system_index());
    return dt_read(&d, file, data, size);
}

int WriteDTFile(const char *file, const unsigned char *data, int size)
{
    DISK(system_index());
    return dt_write(&d, file, data, size);
}

int ReadDTFileByID(const char *file, unsigned char *data, int size, int disk)
{
    DISK(disk);
    return dt_read(&d, file, data, size);
}

int WriteDTFileByID(const char *file, const unsigned char *data, int size, int disk)
{
    DISK(disk);
    return dt_write(&d, file, data, size);
}

/* 1 when written (the caller checks 1) */
int SetDiskID(const unsigned char *diskId, int size, int disk)
{
    DISK(disk);
    SCRATCH(DEV_SET_FAILED);
    int n = dt_write(&d, "DiskID", diskId, size);
    return n == size ? 1 : n;
}

/* 1 with the disk id in the buffer (the caller checks 1), 0 when the disk has none */
int GetDiskID(unsigned char *buf, int size, int disk)
{
    unsigned char id[256];
    DISK(disk);
    SCRATCH(0);
    int n = dt_read(&d, "DiskID", id, sizeof id);
    if (n <= 0 || !buf || size <= 0)
        return 0;
    memset(buf, 0, size);
    memcpy(buf, id, n < size ? n : size);
    return 1;
}

/* ---- per-disk flags ---- */

int GetFDEDiksType(int disk)          /* DrAService.DiskType: MbrShort 0, MbrFull 1, GptShort 2, GptFull 3; -1 none */
{
    DISK(disk);
    int gpt = disk_get(&d, "gpt", 0) != 0;
    switch (disk_scratch(&d))
    {
    case SCRATCH_FULL: return gpt ? 3 : 1;
    case SCRATCH_SHORT: return gpt ? 2 : 0;
    default: return -1;
    }
}

int GetEncryptionStatus(int disk) { DISK(disk); SCRATCH(DEV_GET_FAILED); return (int)disk_get(&d, "status", 0); }
int GetEncryptionType(int disk) { DISK(disk); SCRATCH(DEV_GET_FAILED); return (int)disk_get(&d, "type", -1); }
int IsUninstallFlagSet(int disk) { DISK(disk); return disk_get(&d, "uninstall", 0) ? 1 : 0; }
int GetForceFipsFlag(int disk) { DISK(disk); SCRATCH(DEV_GET_FAILED); return (int)disk_get(&d, "fips", 0); }
int GetForceFipsForShortSpace(int disk) { DISK(disk); SCRATCH(DEV_GET_FAILED); return (int)disk_get(&d, "fips", 0); }
int GetHaveSEDFlag(int disk) { DISK(disk); return (int)disk_get(&d, "havesed", 0); }
int IsKeySetForDisk(int disk) { DISK(disk); return disk_get(&d, "keyset", 0) ? 1 : 0; }

int SetEncryptionStatus(int disk, int status)
{
    DISK(disk);
    SCRATCH(DEV_SET_FAILED);
    disk_set(&d, "status", status);
    return DEV_OK;
}

int SetEncryptionType(int disk, unsigned int type)
{
    DISK(disk);
    SCRATCH(DEV_SET_FAILED);
    disk_set(&d, "type", (int)type);
    return DEV_OK;
}

int SetByPassFlagSet(int disk, unsigned char flag)
{
    DISK(disk);
    SCRATCH(DEV_SET_FAILED);
    disk_set(&d, "bypass", flag ? 1 : 0);
    return DEV_OK;
}

int SetHaveSED(int disk, unsigned char haveSED)
{
    DISK(disk);
    SCRATCH(DEV_SET_FAILED);
    disk_set(&d, "havesed", haveSED ? 1 : 0);
    return DEV_OK;
}

int SetNoBackup(int disk)
{
    DISK(disk);
    SCRATCH(-302);
    disk_set(&d, "nobackup", 1);
    return DEV_OK;
}

int SetRestrictiveAccess(int disk, int allowAccess)
{
    DISK(disk);
    SCRATCH(-304);
    disk_set(&d, "allowaccess", (allowAccess & 0xff) ? 1 : 0);
    return DEV_OK;
}

int GetDiskGroupGUID(unsigned char *buf, int size, int disk)
{
    char guid[128] = "";
    DISK(disk);
    SCRATCH(DEV_GET_FAILED);
    if (!buf || size <= 0)
        return DEV_BAD_PARAM;
    if (!disk_gets(&d, "groupguid", guid, sizeof guid) || !guid[0])
        return DEV_GET_FAILED;
    memset(buf, 0, size);
    memcpy(buf, guid, strlen(guid) < (size_t)size ? strlen(guid) : (size_t)size);
    return DEV_OK;
}

int SetDiskGroupGUID(const unsigned char *guid, int size, int disk)
{
    char value[128];
    DISK(disk);
    SCRATCH(DEV_GROUP_FAILED);
    if (!guid || size <= 0 || size >= (int)sizeof value)
        return DEV_BAD_PARAM;
    memcpy(value, guid, size);
    value[size] = 0;
    disk_sets(&d, "groupguid", value);
    return DEV_OK;
}

/* "1" when the disk belongs to the system disk's group and access is allowed, else "0" */
int GetAllowToAccessFlag(unsigned char *buf, int size, int disk)
{
    char mine[128] = "", system[128] = "";
    dev_disk s;
    DISK(disk);
    SCRATCH(-202);
    if (!buf || size < 1)
        return DEV_BAD_PARAM;
    disk_gets(&d, "groupguid", mine, sizeof mine);
    if (dev_system_disk(&s) == 0)
        disk_gets(&s, "groupguid", system, sizeof system);
    buf[0] = (d.system || strcasecmp(mine, system) == 0) && disk_get(&d, "allowaccess", 1) ? '1' : '0';
    return DEV_OK;
}

int GetDeviceIdentity(int disk, unsigned char *key, int size)
{
    char hex[257] = "";
    DISK(disk);
    SCRATCH(DEV_GET_FAILED);
    if (!key || size <= 0)
        return DEV_BAD_PARAM;
    if (!disk_gets(&d, "dek", hex, sizeof hex) || !hex[0])
        return DEV_GET_FAILED;
    memset(key, 0, size);
    for (int i = 0; i < size && hex[2 * i] && hex[2 * i + 1]; i++)
        sscanf(hex + 2 * i, "%2hhx", &key[i]);
    return DEV_OK;
}

/* the key of a disk handed to the driver for unattended boot */
int SetEncryptedDiskKey(int disk, const unsigned char *key, int keySize, const unsigned char *validation, int validationSize)
{
    char value[512];
    DISK(disk);
    SCRATCH(DEV_SET_FAILED);
    int ret = dev_set_key(&d, "driverkey", (const char *)key, keySize);
    if (ret == DEV_OK && validation && validationSize > 0 && validationSize < (int)sizeof value)
    {
        memcpy(value, validation, validationSize);
        value[validationSize] = 0;
        disk_sets(&d, "validation", value);
    }
    return ret;
}

int WriteTestSector(int disk)
{
    DISK(disk);
    if (disk_scratch(&d) == SCRATCH_NONE || !disk_get(&d, "keyset", 0))
        return DEV_WRITE_TEST;
    disk_set(&d, "testsector", (long long)time(NULL));
    return DEV_OK;
}

int RecoveryGPT(int disk)
{
    DISK(disk);
    if (disk_scratch(&d) == SCRATCH_NONE || !disk_get(&d, "gpt", 0))
        return -1;
    disk_set(&d, "gptrecovered", (long long)time(NULL));
    return DEV_OK;
}

int IsDriverRunning(int disk)         /* 0 not running, 1 running */
{
    char kind[16] = "";
    DISK(disk);
    dev_gets("preboot", "kind", kind, sizeof kind);
    return disk_scratch(&d) != SCRATCH_NONE && (strcmp(kind, "software") == 0 || strcmp(kind, "uefi") == 0);
}

/* ---- encryption ---- */

unsigned long long GetDiskSize(int disk)
{
    dev_disk d;
    return dev_disk_by_index(disk, &d) == 0 ? d.size : 0;
}

unsigned long long GetEncryptionAmount(int disk)
{
    dev_disk d;
    return dev_disk_by_index(disk, &d) == 0 ? (unsigned long long)disk_get(&d, "encrypted", 0) : 0;
}

unsigned long long CurrentDiskBFSC(int disk)
{
    return GetEncryptionAmount(disk);
}

static int block(int disk, int decrypt)
{
    DISK(disk);
    SCRATCH(DEV_GET_FAILED);
    if (!disk_get(&d, "keyset", 0))
        return DEV_NO_DEK;
    dev_step(&d, decrypt);
    return 1;                         /* 1: a block done (the caller accepts 1 or 2) */
}

int EncryptBlock(int disk) { return block(disk, 0); }
int EncryptAllBlock(int disk) { return block(disk, 0); }
int DecryptBlock(int disk) { return block(disk, 1); }

/* ---- provisioning ---- */

/* the service provisions a plain disk with the system disk's group and keys: 1 done, 0 failed */
int ProvisionDisk(const char *diskName)
{
    dev_disk d, s;
    char group[128] = "", device[128] = "", id[40], key[65];
    unsigned char raw[48];
    if (dev_disk_by_name(diskName, &d) != 0 || dev_system_disk(&s) != 0 || disk_scratch(&s) == SCRATCH_NONE)
        return 0;
    disk_gets(&s, "groupguid", group, sizeof group);
    disk_gets(&s, "deviceid", device, sizeof device);
    FILE *f = fopen("/dev/urandom", "r");
    size_t n = f ? fread(raw, 1, sizeof raw, f) : 0;
    if (f)
        fclose(f);
    if (n != sizeof raw)
        return 0;
    snprintf(id, sizeof id, "%02x%02x%02x%02x-%02x%02x-%02x%02x-%02x%02x-%02x%02x%02x%02x%02x%02x",
             raw[0], raw[1], raw[2], raw[3], raw[4], raw[5], raw[6], raw[7], raw[8], raw[9], raw[10], raw[11],
             raw[12], raw[13], raw[14], raw[15]);
    if (!dev_provision(&d, group, device, id, NULL, 0, ST_TAKENOACTION, (int)disk_get(&s, "type", -1), 0,
                       (int)disk_get(&s, "fips", 0)))
        return 0;
    for (int i = 0; i < 32; i++)
        sprintf(key + 2 * i, "%02x", raw[16 + i]);
    disk_sets(&d, "dek", key);
    disk_set(&d, "keyset", 1);
    return 1;
}

/* 1 done, 0 failed, as the installer and the recovery console check */
int ProvisionDiskWithoutDriver(const char *device, const char *groupGUID, const char *deviceID, const char *diskID,
                               const char *DEK, int sizeOfDEK, int encryptionStatus, int encryptionType,
                               int enableBypass, int enableFips)
{
    dev_disk d;
    if (dev_disk_by_name(device, &d) != 0)
        return 0;
    return dev_provision(&d, groupGUID, deviceID, diskID, DEK, sizeOfDEK, encryptionStatus, encryptionType,
                         enableBypass, enableFips);
}

/* eMoveOrProvisionCheckResult: 0 NeedToCheckInFurther, 1 IsFDE_This_Version */
int CheckMoveProvissionSystemDisk(const char *device)
{
    dev_disk d;
    return dev_disk_by_name(device, &d) == 0 && disk_scratch(&d) == SCRATCH_FULL;
}

int CheckMoveProvissionDataDisk(const char *device)
{
    dev_disk d;
    return dev_disk_by_name(device, &d) == 0 && disk_scratch(&d) == SCRATCH_SHORT && !disk_get(&d, "gpt", 0);
}

int CheckMoveProvissionDataDiskForGPT(const char *device)
{
    dev_disk d;
    return dev_disk_by_name(device, &d) == 0 && disk_scratch(&d) == SCRATCH_SHORT && disk_get(&d, "gpt", 0);
}

/* a plain disk: its file systems are what they look like */
int CanFindAllSignatureForNTFS_FAT(int disk)
{
    dev_disk d;
    return dev_disk_by_index(disk, &d) == 0 && disk_scratch(&d) == SCRATCH_NONE;
}

int WipeShortScratchSpace(int disk)   /* 1 wiped, 0 no short scratch space */
{
    dev_disk d;
    if (dev_disk_by_index(disk, &d) != 0 || disk_scratch(&d) != SCRATCH_SHORT)
        return 0;
    dev_unprovision(&d);
    return 1;
}

/* ---- preboot ---- */

/* installs the software preboot on the system disk with the settings FDEInstall took: 1 done, 0 failed
   (its LPTStr strings arrive as UTF-8 under Mono) */
int InstallSoftwarePreboot(const char *prebootImageFile, const char *stage2Image, const char *mbrImage,
                           const char *finalPrebootFile, const unsigned char *key, unsigned int keyLength,
                           int enableBypass, const unsigned char *bootOption, unsigned int bootOptionLength)
{
    const char *images[3] = { mbrImage, stage2Image, prebootImageFile };
    return dev_install_preboot("software", images, 3, finalPrebootFile, key, keyLength, enableBypass,
                               bootOption, bootOptionLength);
}

int UnInstallPreboot(const unsigned char *magicBytes)
{
    dev_disk d;
    if (!magic(magicBytes, uninstallGuid))
        return DEV_BAD_PARAM;
    if (dev_system_disk(&d) == 0 && disk_scratch(&d) == SCRATCH_FULL)
        dev_unprovision(&d);
    dev_remove("preboot");
    dev_event("preboot uninstalled");
    return DEV_OK;
}

/* the software preboot's place on the system disk: true when it is installed */
unsigned char GetPrebootLocation(unsigned long long *prebootStart, unsigned long long *prebootLength)
{
    dev_disk d;
    char kind[16] = "";
    dev_gets("preboot", "kind", kind, sizeof kind);
    if (dev_system_disk(&d) != 0 || (strcmp(kind, "software") != 0 && strcmp(kind, "uefi") != 0))
        return 0;
    if (prebootStart)
        *prebootStart = (unsigned long long)disk_get(&d, "startlba", 2048) * 512;
    if (prebootLength)
        *prebootLength = (unsigned long long)dev_get("preboot", "bytes", 0);
    return 1;
}
