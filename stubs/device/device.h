/*
 * Shared core of the device stand-ins (drsp, scratchspace, drivetrust, DRDTL, FDEInstall, FDEUpgrade,
 * killdevice): the stand-in disks and their state, kept as plain files in one folder (see device.c).
 * Not a library of its own: each stand-in compiles device.c in.
 */
#ifndef FDE_DEVICE_H
#define FDE_DEVICE_H

#include <stddef.h>

#pragma GCC visibility push(hidden)

#define DEV_MAX_DISKS 16

/* Return codes of the service's disk library (DrAService.eDLLReturnCode) */
#define DEV_OK               0
#define DEV_NO_DISK       -101   /* ERROR_MAWHDD_HANDLE_INVALID */
#define DEV_BAD_PARAM     -102   /* ERROR_INVALID_PARAMETER */
#define DEV_GET_FAILED    -201   /* ERROR_MAWHDD_GET_SCRATCH_SPACE_FAILED */
#define DEV_SET_FAILED    -301   /* ERROR_MAWHDD_SET_SCRATCH_SPACE_FAILED */
#define DEV_WRITE_TEST    -305   /* ERROR_MAWHDD_WRITE_TEST_SECTOR */
#define DEV_GROUP_FAILED  -306   /* ERROR_MAWHDD_SET_GROUP_GUID_FAILED */
#define DEV_NO_DEK      -10102   /* ERROR_MAWHDD_RS_SEDK_SYSTEM_DISK_NO_DEK */
#define DEV_KEY_INVALID -10103   /* ERROR_MAWHDD_RS_SEDK_DISK_KEY_IS_INVALID */

/* Scratch space of a disk (what GetFDEDiksType/CheckSoftwareEncryption report) */
#define SCRATCH_NONE  0
#define SCRATCH_FULL  1
#define SCRATCH_SHORT 2

/* CydaNia.EncryptionStatus values used here */
#define ST_ENCRYPTING   1
#define ST_ENCRYPTED    2
#define ST_DECRYPTED    4
#define ST_TAKENOACTION 8

typedef struct
{
    int index;
    char dev[64];                /* Linux device name, e.g. sda */
    char serial[64];
    unsigned long long size;     /* bytes */
    int system;
    char kind[16];               /* hdd, sed or rst */
    char model[128];
    char extra[512];             /* key=value seeds of the disk's state */
} dev_disk;

const char *dev_dir(void);
void dev_lock(void);
void dev_unlock(void);
void dev_event(const char *fmt, ...);

int dev_disks(dev_disk *out, int max);
int dev_disk_by_index(int index, dev_disk *d);
int dev_disk_by_name(const char *name, dev_disk *d);
int dev_disk_by_serial(const char *serial, dev_disk *d);
int dev_system_disk(dev_disk *d);
int dev_is_sed(const dev_disk *d);

/* key=value files in the folder: "device", "install", "preboot" */
long long dev_get(const char *file, const char *key, long long def);
int dev_gets(const char *file, const char *key, char *buf, int len);
void dev_set(const char *file, const char *key, long long value);
void dev_sets(const char *file, const char *key, const char *value);
void dev_remove(const char *file);

/* the state of one disk (disk<N>/state), seeded from its line in the disks file */
long long disk_get(const dev_disk *d, const char *key, long long def);
int disk_gets(const dev_disk *d, const char *key, char *buf, int len);
void disk_set(const dev_disk *d, const char *key, long long value);
void disk_sets(const dev_disk *d, const char *key, const char *value);
int disk_scratch(const dev_disk *d);
int disk_owned(const dev_disk *d);       /* an SED locked by this product */

/* files of a disk's scratch space (disk<N>/files/<name>) */
int dt_read(const dev_disk *d, const char *name, void *buf, int size);
int dt_write(const dev_disk *d, const char *name, const void *data, int size);
int dt_size(const dev_disk *d, const char *name);

/* work shared by several stand-ins */
int dev_provision(const dev_disk *d, const char *groupGuid, const char *deviceId, const char *diskId,
                  const char *dek64, int dekLength, int status, int type, int bypass, int fips);
void dev_unprovision(const dev_disk *d);
void dev_kill_disk(const dev_disk *d, int reason);
int dev_sed_install(const dev_disk *d, const char *prebootImage);
int dev_sed_uninstall(const dev_disk *d);
int dev_sed_login(const dev_disk *d);
unsigned long long dev_step(const dev_disk *d, int decrypt);
int dev_write_preboot(const char *kind, const char *finalFile, const char **images, int count);
int dev_set_key(const dev_disk *d, const char *key, const char *base64, int length);
int dev_install_preboot(const char *kind, const char **images, int count, const char *finalFile,
                        const unsigned char *key, unsigned int keyLength, int bypass,
                        const unsigned char *bootOption, unsigned int bootOptionLength);

/* marshaling helpers */
void dev_wide(const void *utf16, char *out, size_t size);
void dev_guid(const unsigned char *bytes, char *out, size_t size);
int dev_base64(const char *in, int length, unsigned char *out, int size);

#pragma GCC visibility pop

#endif
