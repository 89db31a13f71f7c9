/*
 * Stand-in for FDEInstall.dll, the product's install library on Windows (preboot and UEFI boot setup):
 * what 003 DrAService, 014 LanraLio.Native/Disks/InstallActions, 015 PreInstallCheck and 016
 * PreinstallCheck/Upgrade_6_0_0 call. Mono loads libFDEInstall.so for DllImport("FDEInstall") and
 * DllImport("FDEInstall.dll").
 *
 * It works on the stand-in disks of ../device (the folder $FDE_DEVICE_DIR). The setters keep the install
 * settings in the folder's "install" file, where the preboot install (here, or drsp's InstallSoftwarePreboot)
 * takes them; the preboot written is recorded in the "preboot" file, so that installers find it later.
 * A GPT system disk stands for a UEFI machine. Return codes are those the callers check (noted below).
 */
#include "device.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define FAILED_TO_READ_PREBOOT_FILE 13   /* InstallActions.ERRORS */
#define FAILED_TO_UPDATE_FOR_GPT 28

static int system_disk(dev_disk *d)
{
    return dev_system_disk(d) == 0;
}

/* strings come as UTF-8 (LPTStr) from 014 and as UTF-16 (CharSet.Unicode) from 016 */
static const char *text(const void *p, char *buf, size_t size)
{
    const unsigned char *b = p;
    if (!b)
        return NULL;
    if (b[0] && !b[1])
    {
        dev_wide(p, buf, size);
        return buf;
    }
    return (const char *)p;
}

/* ---- machine checks ---- */

int IsUEFISystem(void)
{
    dev_disk d;
    return system_disk(&d) && disk_get(&d, "gpt", 0) ? 1 : 0;
}

int SystemPhysicalDrive(void)
{
    dev_disk d;
    return system_disk(&d) ? d.index : -1;
}

/* the type of the boot disk's device path: 1 a GPT hard disk, 0 an unexpected one */
int CheckDevPathType(void)
{
    return IsUEFISystem();
}

/* 0: the first partition of a GPT disk leaves room (LBA 2048 or later); -1 not */
int CheckGPTFirstUsable(int diskIndex)
{
    dev_disk d;
    if (dev_disk_by_index(diskIndex, &d) != 0)
        return -1;
    return disk_get(&d, "gpt", 0) && disk_get(&d, "startlba", 2048) < 2048 ? -1 : 0;
}

/* 0: the first partition of an MBR disk starts after the boot track (LBA 63 or later) */
int CheckStartLBA(int diskIdx)
{
    dev_disk d;
    if (dev_disk_by_index(diskIdx, &d) != 0)
        return -1;
    return !disk_get(&d, "gpt", 0) && disk_get(&d, "startlba", 2048) < 63 ? -1 : 0;
}

/* ---- install settings ---- */

int SetEncryptionType(int encryptionType) { dev_set("install", "type", encryptionType); return 0; }
int SetEncryptionStatus(int encryptionStatus) { dev_set("install", "status", encryptionStatus); return 0; }
int SetFramebuffer(int framebuffer) { dev_set("install", "framebuffer", framebuffer); return 0; }
void SetNumLock(int numLock) { dev_set("install", "numlock", numLock); }
void SetEnableDebug(int enabledDebug) { dev_set("install", "debug", enabledDebug); }
void SetEnableFips(int enabledFips) { dev_set("install", "fips", enabledFips); }
void SetUnattendedBootFalg(int value) { dev_set("install", "unattended", value); }

/* the disk id comes as a byte[] without a length: the GUID it holds */
void SetDiskID(const unsigned char *diskID)
{
    char id[40];
    dev_guid(diskID, id, sizeof id);
    dev_sets("install", "diskid", id);
}

/* ---- preboot ---- */

/* 0 done, 28 the system disk is not GPT, 13 an image cannot be read */
int InstallFDEForUEFI(const char *UEFIBoot, const char *prebootImageFile, const char *stage2Image,
                      const char *mbrImage, const char *finalPrebootFile, const unsigned char *key,
                      unsigned int lengthOfKey, int enableBypass, const unsigned char *bootOption,
                      unsigned int lengthOfBootOption)
{
    const char *images[4] = { UEFIBoot, mbrImage, stage2Image, prebootImageFile };
    if (!IsUEFISystem())
        return FAILED_TO_UPDATE_FOR_GPT;
    return dev_install_preboot("uefi", images, 4, finalPrebootFile, key, lengthOfKey, enableBypass, bootOption,
                               lengthOfBootOption) ? 0 : FAILED_TO_READ_PREBOOT_FILE;
}

/* 1 done: the UEFI boot entry points at the loader */
int UpdateUEFIBootVars(const char *UEFIBootloader)
{
    char kind[16] = "";
    dev_gets("preboot", "kind", kind, sizeof kind);
    if (!UEFIBootloader || strcmp(kind, "uefi") != 0)
        return 0;
    dev_sets("preboot", "bootentry", UEFIBootloader);
    dev_event("UEFI boot entry set to %s", UEFIBootloader);
    return 1;
}

/* 1: the UEFI boot entry of the preboot removed, 0: there was none */
int UninstallUEFIBoot(void)
{
    char entry[600] = "";
    if (!dev_gets("preboot", "bootentry", entry, sizeof entry) || !entry[0])
        return 0;
    dev_sets("preboot", "bootentry", NULL);
    dev_event("UEFI boot entry %s removed", entry);
    return 1;
}

/* builds the SED preboot image from its parts (written to the final file when asked): 0 done */
int BuildSEDPreboot(const void *UEFIBoot, const void *PrebootImage, const void *SEDUefiPartition,
                    const void *MBRImage, const void *FinalPrebootFile, int bWriteFlag)
{
    char b[5][600];
    const char *images[4] = { text(UEFIBoot, b[0], sizeof b[0]), text(SEDUefiPartition, b[1], sizeof b[1]),
                              text(MBRImage, b[2], sizeof b[2]), text(PrebootImage, b[3], sizeof b[3]) };
    const char *final = (bWriteFlag & 0xff) ? text(FinalPrebootFile, b[4], sizeof b[4]) : NULL;
    return dev_write_preboot("sed", final, images, 4) < 0 ? FAILED_TO_READ_PREBOOT_FILE : 0;
}

/* 1 done: the UEFI boot entry of the SED preboot */
int InstallUEFISEDBootVars(void)
{
    char kind[16] = "";
    dev_gets("preboot", "kind", kind, sizeof kind);
    if (!IsUEFISystem() || strcmp(kind, "sed") != 0)
        return 0;
    dev_sets("preboot", "bootentry", "SED");
    dev_event("UEFI boot entry set to the SED preboot");
    return 1;
}

/* the installer's data for the preboot, written to the system disk's scratch space: 0 done */
int WriteInstallXMLs(const unsigned char *data, int dataSize, const unsigned char *locale, int localeLength,
                     unsigned int keyboardMap, unsigned char haveSED, const unsigned char *devId,
                     const unsigned char *groupGuid)
{
    dev_disk d;
    char device[40], group[40];
    unsigned char keymap[4] = { keyboardMap & 255, (keyboardMap >> 8) & 255, (keyboardMap >> 16) & 255,
                                keyboardMap >> 24 };
    if (!system_disk(&d) || disk_scratch(&d) == SCRATCH_NONE)
        return DEV_SET_FAILED;
    if (dt_write(&d, "ServerData", data, dataSize) != dataSize ||
        dt_write(&d, "locale", locale, localeLength) != localeLength ||
        dt_write(&d, "keymap", keymap, sizeof keymap) != (int)sizeof keymap)
        return DEV_SET_FAILED;
    dev_guid(devId, device, sizeof device);
    dev_guid(groupGuid, group, sizeof group);
    disk_set(&d, "havesed", haveSED ? 1 : 0);
    disk_sets(&d, "deviceid", device);
    disk_sets(&d, "groupguid", group);
    return 0;
}

/* writes the preboot's log (flag 1) or the recovery tool's log (flag 2) from the scratch space to a file:
   0 done, 2 no such log, -1 the file cannot be written */
int WriteLogData(const void *fileName, int flag)
{
    const char *name = flag == 2 ? "RecoveryLog" : "PrebootLog";
    char path[600];
    dev_disk d;
    if (!fileName || !system_disk(&d))
        return -1;
    int size = dt_size(&d, name);
    char *log = size > 0 ? malloc(size) : NULL;
    int n = log ? dt_read(&d, name, log, size) : 0;
    if (n <= 0)
    {
        free(log);
        return 2;
    }
    dev_wide(fileName, path, sizeof path);
    FILE *f = fopen(path, "wb");
    int ok = f && fwrite(log, 1, n, f) == (size_t)n;
    free(log);
    return f && fclose(f) == 0 && ok ? 0 : -1;
}
