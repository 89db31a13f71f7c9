/*
 * Stand-in for FDEUpgrade.dll, the product's upgrade library on Windows (preboot upgrade, driver release,
 * SED credentials): what the 016 upgrade classes (Upgrade, Upgrade_5_0_0, Upgrade_Preboot, Upgrade512,
 * Upgrade_6_0_0) call. Mono loads libFDEUpgrade.so for DllImport("FDEUpgrade.dll").
 *
 * It works on the stand-in disks of ../device (the folder $FDE_DEVICE_DIR): the installed preboot is the
 * folder's "preboot" file, written by the install stand-ins (drsp, FDEInstall, DRDTL); an upgrade rewrites
 * the current preboot file from the new images and counts itself there. Return codes are those the upgrade
 * classes check (noted below); Windows error numbers where they take a last-error.
 */
#include "device.h"

#include <errno.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_ALREADY_EXISTS 183
#define FAILED_TO_READ_PREBOOT_FILE 13   /* InstallActions.ERRORS */
#define FAILED_TO_FIND_FILE 32

static int preboot_is(const char *kind)
{
    char value[16] = "";
    dev_gets("preboot", "kind", value, sizeof value);
    return strcmp(value, kind) == 0;
}

static int software(void)
{
    return preboot_is("software") || preboot_is("uefi");
}

int FindPrimaryDisk(void)
{
    dev_disk d;
    return dev_system_disk(&d) == 0 ? d.index : -1;
}

int GetsystemDiskIndex(void)
{
    return FindPrimaryDisk();
}

/* 1 when the hardware (SED) product is installed */
int IsLanraLioInstalled(void)
{
    dev_disk d;
    return preboot_is("sed") || (dev_system_disk(&d) == 0 && disk_owned(&d));
}

int GetEncryptionType(int disk)
{
    dev_disk d;
    if (dev_disk_by_index(disk, &d) != 0)
        return DEV_NO_DISK;
    return disk_scratch(&d) == SCRATCH_NONE ? DEV_GET_FAILED : (int)disk_get(&d, "type", -1);
}

/* the driver lets go of the preboot file so that it can be rewritten: >= 0 done */
int DriverReleaseKernel(void)
{
    if (!software())
        return DEV_NO_DISK;
    dev_set("preboot", "released", 1);
    return 0;
}

/* 0: the current preboot file is there and free to be rewritten */
int PreUpgradeCheck(const void *currentPrebootFile)
{
    char path[600];
    struct stat st;
    dev_wide(currentPrebootFile, path, sizeof path);
    if (stat(path, &st) != 0 || st.st_size == 0)
        return ERROR_FILE_NOT_FOUND;
    return dev_get("preboot", "released", 0) ? 0 : ERROR_ACCESS_DENIED;
}

/* MoveFileEx (flags: 1 replace existing, 2 copy allowed, 4 delay until reboot: done at once here): 0 done,
   else a Windows error number */
int ExMoveFile(const void *existingFileName, const void *newFileName, int flags)
{
    char from[600], to[600], buf[65536];
    dev_wide(existingFileName, from, sizeof from);
    dev_wide(newFileName, to, sizeof to);
    if (!(flags & 1) && access(to, F_OK) == 0)
        return ERROR_ALREADY_EXISTS;
    if (rename(from, to) == 0)
        return 0;
    if (errno != EXDEV || !(flags & 2))
        return errno == ENOENT ? ERROR_FILE_NOT_FOUND : ERROR_ACCESS_DENIED;
    FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
    size_t n;
    while (out && (n = fread(buf, 1, sizeof buf, in)) > 0)
        fwrite(buf, 1, n, out);
    int ok = out && fclose(out) == 0;
    if (in)
        fclose(in);
    return ok && unlink(from) == 0 ? 0 : ERROR_ACCESS_DENIED;
}

static int upgrade(const char *kind, const char **images, int count, const void *currentPrebootFile,
                   const unsigned char *bootOption, int bootOptionLength)
{
    char current[600], option[256] = "";
    if (!software())
        return FAILED_TO_FIND_FILE;
    if (PreUpgradeCheck(currentPrebootFile) != 0)
        return ERROR_ACCESS_DENIED;
    dev_wide(currentPrebootFile, current, sizeof current);
    if (dev_write_preboot(kind, current, images, count) < 0)
        return FAILED_TO_READ_PREBOOT_FILE;
    if (bootOption && bootOptionLength > 0 && bootOptionLength < (int)sizeof option)
        memcpy(option, bootOption, bootOptionLength);
    dev_lock();
    dev_sets("preboot", "bootoption", option);
    dev_set("preboot", "upgrades", dev_get("preboot", "upgrades", 0) + 1);
    dev_set("preboot", "upgraded", (long long)time(NULL));
    dev_set("preboot", "released", 0);
    dev_unlock();
    dev_event("%s preboot upgraded in %s", kind, current);
    return 0;
}

/* rewrites the software preboot from new images: 0 done */
int UpgradeFDE_312(const void *PrebootImage, const void *Stage2Image, const void *MBRImage,
                   const void *CurrentPrebootFile, const unsigned char *devId, const unsigned char *bootOption,
                   int LengthOfBootOption)
{
    char p[3][600], device[40];
    const char *images[3] = { p[0], p[1], p[2] };
    dev_wide(MBRImage, p[0], sizeof p[0]);
    dev_wide(Stage2Image, p[1], sizeof p[1]);
    dev_wide(PrebootImage, p[2], sizeof p[2]);
    int ret = upgrade("software", images, 3, CurrentPrebootFile, bootOption, LengthOfBootOption);
    if (ret == 0 && devId)
    {
        dev_guid(devId, device, sizeof device);
        dev_sets("preboot", "deviceid", device);
    }
    return ret;
}

/* the same for 6.0 with GPT (UEFI) support: 0 done */
int UpgradeFDE_600_GPTSupported(const void *UEFIBootImg, const void *PrebootImage, const void *Stage2Image,
                                const void *MBRImage, const void *CurrentPrebootFile,
                                const unsigned char *bootOption, int LengthOfBootOption)
{
    char p[4][600];
    dev_disk d;
    int uefi = dev_system_disk(&d) == 0 && disk_get(&d, "gpt", 0);
    const char *images[4] = { p[0], p[1], p[2], p[3] };
    dev_wide(UEFIBootImg, p[0], sizeof p[0]);
    dev_wide(MBRImage, p[1], sizeof p[1]);
    dev_wide(Stage2Image, p[2], sizeof p[2]);
    dev_wide(PrebootImage, p[3], sizeof p[3]);
    return upgrade(uefi ? "uefi" : "software", uefi ? images : images + 1, uefi ? 4 : 3, CurrentPrebootFile,
                   bootOption, LengthOfBootOption);
}

/* writes a new preboot to the system SED: 1 done, -1 failed */
int UpgradeFDE_SYSTEM_SED(const char *PrebootImage)
{
    dev_disk d;
    if (dev_system_disk(&d) != 0 || !disk_owned(&d) || dev_write_preboot("sed", NULL, &PrebootImage, 1) < 0)
        return -1;
    dev_set("preboot", "upgrades", dev_get("preboot", "upgrades", 0) + 1);
    dev_set("preboot", "upgraded", (long long)time(NULL));
    return 1;
}

/* sets an SED's credentials to this version's: 1 changed, 0 unchanged, -1 failed */
int UpgradeFDE_SED_Pwd_To_FDE60_ByID(int diskID)
{
    dev_disk d;
    if (dev_disk_by_index(diskID, &d) != 0 || !disk_owned(&d))
        return -1;
    if (disk_get(&d, "credentials", 0) == 60)
        return 0;
    disk_set(&d, "credentials", 60);
    return 1;
}
