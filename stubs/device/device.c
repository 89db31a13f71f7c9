/*
 * Shared core of the device stand-ins: stands in for the disks of a Windows/Linux machine and what the
 * product's drivers and preboot keep on them (scratch spaces, per-disk flags, keys, preboot), as plain
 * files in one folder, so that what one stand-in writes, it and the others read back.
 *
 * Folder: $FDE_DEVICE_DIR, or /tmp/fde-device when unset (created on first use).
 *   disks            the stand-in disks, one a line (written with one plain system disk when missing):
 *                      index device serial size-in-bytes system(1/0) kind(hdd|sed|rst) model [key=value ...]
 *                    the model has underscores for spaces; the optional keys seed the disk's state the first
 *                    time the disk is used: gpt=1 scratch=full|short status=N percent=P type=N startlba=N
 *                    owner=fde|fde50|drivetrust|thirdparty (an SED's locking) uninstall=1 fips=1; other
 *                    key=value pairs are copied into the state as they are (e.g. groupguid=, deviceid=, bypass=).
 *                    Disks are numbered 0, 1, ... (index); the one with system 1 is the system (boot) disk, and
 *                    a GPT system disk stands for a UEFI machine. Delete disk<N>/ to seed a disk again.
 *   disk<N>/state    the state of disk N (key=value): scratch, status (CydaNia.EncryptionStatus), type
 *                    (CydaNia.EncryptionType), encrypted (bytes), keys, flags
 *   disk<N>/files/   the files of disk N's scratch space (ServerData, DiskID, locale, ...)
 *   device           device-wide flags: bypass, activescratch, autorepair, killed, resets, shutdowns, ...
 *   install          the install settings the installer hands over before it installs the preboot
 *   preboot          the installed preboot: kind, final file, bytes, installed and upgraded times
 *   events.log       one line for each device-wide action (kill, reset, shutdown, install, upgrade)
 * Calls are serialized with flock() on the folder's "lock" file.
 */
#include "device.h"

#include <dirent.h>
#include <fcntl.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define DEFAULT_DIR "/tmp/fde-device"
#define STEPS 100                 /* an encryption or decryption step moves 1/STEPS of the disk */
#define STEP_USEC 50000           /* and takes this long */

static char dir[512];
static __thread int lockDepth;
static __thread int lockFd = -1;

static void mkdirs(const char *path)
{
    char tmp[600];
    snprintf(tmp, sizeof tmp, "%s", path);
    for (char *p = tmp + 1; *p; p++)
        if (*p == '/') { *p = 0; mkdir(tmp, 0755); *p = '/'; }
    mkdir(tmp, 0755);
}

const char *dev_dir(void)
{
    if (!dir[0])
    {
        const char *env = getenv("FDE_DEVICE_DIR");
        snprintf(dir, sizeof dir, "%s", env && *env ? env : DEFAULT_DIR);
        mkdirs(dir);
    }
    return dir;
}

void dev_lock(void)
{
    if (lockDepth++ == 0)
    {
        char path[600];
        snprintf(path, sizeof path, "%s/lock", dev_dir());
        lockFd = open(path, O_RDWR | O_CREAT, 0644);
        if (lockFd >= 0)
            flock(lockFd, LOCK_EX);
    }
}

void dev_unlock(void)
{
    if (--lockDepth == 0 && lockFd >= 0)
    {
        close(lockFd);
        lockFd = -1;
    }
}

void dev_event(const char *fmt, ...)
{
    char path[600], stamp[32];
    time_t now = time(NULL);
    snprintf(path, sizeof path, "%s/events.log", dev_dir());
    FILE *f = fopen(path, "a");
    if (!f)
        return;
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&now));
    fprintf(f, "%s ", stamp);
    va_list ap;
    va_start(ap, fmt);
    vfprintf(f, fmt, ap);
    va_end(ap);
    fputc('\n', f);
    fclose(f);
}

/* ---- disks ---- */

static const char defaultDisks[] =
    "# Stand-in disks: index device serial size-in-bytes system(1/0) kind(hdd|sed|rst) model [key=value ...]\n"
    "# Keys seed a disk's state when it is first used: gpt=1 scratch=full|short status=N percent=P type=N\n"
    "# startlba=N owner=fde|fde50|drivetrust|thirdparty uninstall=1 fips=1\n"
    "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB\n";

int dev_disks(dev_disk *out, int max)
{
    char path[600], line[1024];
    snprintf(path, sizeof path, "%s/disks", dev_dir());
    FILE *f = fopen(path, "r");
    if (!f)
    {
        f = fopen(path, "w");
        if (!f)
            return -1;
        fputs(defaultDisks, f);
        fclose(f);
        f = fopen(path, "r");
        if (!f)
            return -1;
    }
    int n = 0;
    while (n < max && fgets(line, sizeof line, f))
    {
        dev_disk *d = &out[n];
        int used = 0;
        char *p = line;
        while (*p == ' ' || *p == '\t')
            p++;
        if (*p == '#' || *p == '\n' || *p == 0)
            continue;
        memset(d, 0, sizeof *d);
        if (sscanf(p, "%d %63s %63s %llu %d %15s %127s %n", &d->index, d->dev, d->serial, &d->size,
                   &d->system, d->kind, d->model, &used) < 7)
            continue;
        snprintf(d->extra, sizeof d->extra, "%s", p + used);
        d->extra[strcspn(d->extra, "\r\n")] = 0;
        n++;
    }
    fclose(f);
    return n;
}

int dev_disk_by_index(int index, dev_disk *d)
{
    dev_disk all[DEV_MAX_DISKS];
    int n = dev_disks(all, DEV_MAX_DISKS);
    for (int i = 0; i < n; i++)
        if (all[i].index == index) { *d = all[i]; return 0; }
    return -1;
}

int dev_system_disk(dev_disk *d)
{
    dev_disk all[DEV_MAX_DISKS];
    int n = dev_disks(all, DEV_MAX_DISKS);
    for (int i = 0; i < n; i++)
        if (all[i].system) { *d = all[i]; return 0; }
    return -1;
}

/* /dev/sda, sda, /dev/FDE (the system disk), \\.\PHYSICALDRIVE1, PhysicalDrive1, \\PhysicalDisk1 */
int dev_disk_by_name(const char *name, dev_disk *d)
{
    if (!name)
        return -1;
    if (strncmp(name, "/dev/", 5) == 0)
        name += 5;
    if (strcmp(name, "FDE") == 0)
        return dev_system_disk(d);
    const char *p = strrchr(name, '\\');
    p = p ? p + 1 : name;
    if (strncasecmp(p, "PhysicalDrive", 13) == 0)
        return dev_disk_by_index(atoi(p + 13), d);
    if (strncasecmp(p, "PhysicalDisk", 12) == 0)
        return dev_disk_by_index(atoi(p + 12), d);
    dev_disk all[DEV_MAX_DISKS];
    int n = dev_disks(all, DEV_MAX_DISKS);
    for (int i = 0; i < n; i++)
        if (strcmp(all[i].dev, name) == 0) { *d = all[i]; return 0; }
    return -1;
}

int dev_disk_by_serial(const char *serial, dev_disk *d)
{
    dev_disk all[DEV_MAX_DISKS];
    int n = serial ? dev_disks(all, DEV_MAX_DISKS) : 0;
    for (int i = 0; i < n; i++)
        if (strcmp(all[i].serial, serial) == 0) { *d = all[i]; return 0; }
    return -1;
}

int dev_is_sed(const dev_disk *d)
{
    return strcmp(d->kind, "sed") == 0;
}

/* ---- key=value files ---- */

static int kv_read(const char *path, const char *key, char *val, int len)
{
    char line[1024];
    size_t klen = strlen(key);
    int found = 0;
    dev_lock();
    FILE *f = fopen(path, "r");
    while (f && !found && fgets(line, sizeof line, f))
    {
        if (strncmp(line, key, klen) == 0 && line[klen] == '=')
        {
            line[strcspn(line, "\r\n")] = 0;
            snprintf(val, len, "%s", line + klen + 1);
            found = 1;
        }
    }
    if (f)
        fclose(f);
    dev_unlock();
    return found;
}

static void kv_write(const char *path, const char *key, const char *val)
{
    char line[1024], tmp[620];
    size_t klen = strlen(key);
    int done = 0;
    dev_lock();
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *in = fopen(path, "r"), *out = fopen(tmp, "w");
    if (out)
    {
        while (in && fgets(line, sizeof line, in))
        {
            if (strncmp(line, key, klen) == 0 && line[klen] == '=')
            {
                if (val)
                    fprintf(out, "%s=%s\n", key, val);
                done = 1;
            }
            else
                fputs(line, out);
        }
        if (!done && val)
            fprintf(out, "%s=%s\n", key, val);
        fclose(out);
        rename(tmp, path);
    }
    if (in)
        fclose(in);
    dev_unlock();
}

static void file_path(char *out, size_t n, const char *file)
{
    snprintf(out, n, "%s/%s", dev_dir(), file);
}

long long dev_get(const char *file, const char *key, long long def)
{
    char path[600], val[256];
    file_path(path, sizeof path, file);
    return kv_read(path, key, val, sizeof val) ? strtoll(val, NULL, 10) : def;
}

int dev_gets(const char *file, const char *key, char *buf, int len)
{
    char path[600];
    file_path(path, sizeof path, file);
    return kv_read(path, key, buf, len);
}

void dev_set(const char *file, const char *key, long long value)
{
    char val[32];
    snprintf(val, sizeof val, "%lld", value);
    dev_sets(file, key, val);
}

void dev_sets(const char *file, const char *key, const char *value)
{
    char path[600];
    file_path(path, sizeof path, file);
    kv_write(path, key, value);
}

void dev_remove(const char *file)
{
    char path[600];
    file_path(path, sizeof path, file);
    unlink(path);
}

/* ---- disk state ---- */

static void random_hex(char *out, int bytes)
{
    unsigned char raw[64];
    FILE *f = fopen("/dev/urandom", "r");
    if (!f || fread(raw, 1, bytes, f) != (size_t)bytes)
        for (int i = 0; i < bytes; i++)
            raw[i] = (unsigned char)rand();
    if (f)
        fclose(f);
    for (int i = 0; i < bytes; i++)
        sprintf(out + 2 * i, "%02x", raw[i]);
}

/* disk<N>/state, created from the seeds of the disk's line */
static void disk_path(const dev_disk *d, char *out, size_t n)
{
    char base[600];
    snprintf(base, sizeof base, "%s/disk%d/files", dev_dir(), d->index);
    snprintf(out, n, "%s/disk%d/state", dev_dir(), d->index);
    if (access(out, F_OK) == 0)
        return;
    dev_lock();
    mkdirs(base);
    if (access(out, F_OK) != 0)
    {
        FILE *f = fopen(out, "w");
        char seeds[512], *save = NULL, scratch[16] = "none", owner[16] = "none";
        int status = -1, keyed = 0;
        unsigned long long encrypted = 0;
        snprintf(seeds, sizeof seeds, "%s", d->extra);
        for (char *t = strtok_r(seeds, " \t", &save); f && t; t = strtok_r(NULL, " \t", &save))
        {
            if (strncmp(t, "percent=", 8) == 0)
                encrypted = atoi(t + 8) >= 100 ? d->size : d->size / 100 * strtoull(t + 8, NULL, 10);
            else if (strncmp(t, "scratch=", 8) == 0)
                snprintf(scratch, sizeof scratch, "%s", t + 8);
            else if (strncmp(t, "owner=", 6) == 0)
                snprintf(owner, sizeof owner, "%s", t + 6);
            else if (strncmp(t, "status=", 7) == 0)
                status = atoi(t + 7);
            else if (strchr(t, '='))
                fprintf(f, "%s\n", t);
        }
        if (f)
        {
            keyed = strcmp(scratch, "none") != 0 || strcmp(owner, "fde") == 0;
            if (status < 0)
                status = keyed ? ST_TAKENOACTION : 0;
            fprintf(f, "scratch=%s\nowner=%s\nstatus=%d\nencrypted=%llu\n", scratch, owner, status,
                    encrypted > d->size ? d->size : encrypted);
            if (keyed)
            {
                char key[65];
                random_hex(key, 32);
                fprintf(f, "dek=%s\nkeyset=1\n", key);
            }
            fclose(f);
        }
    }
    dev_unlock();
}

long long disk_get(const dev_disk *d, const char *key, long long def)
{
    char path[600], val[256];
    disk_path(d, path, sizeof path);
    return kv_read(path, key, val, sizeof val) ? strtoll(val, NULL, 10) : def;
}

int disk_gets(const dev_disk *d, const char *key, char *buf, int len)
{
    char path[600];
    disk_path(d, path, sizeof path);
    return kv_read(path, key, buf, len);
}

void disk_set(const dev_disk *d, const char *key, long long value)
{
    char val[32];
    snprintf(val, sizeof val, "%lld", value);
    disk_sets(d, key, val);
}

void disk_sets(const dev_disk *d, const char *key, const char *value)
{
    char path[600];
    disk_path(d, path, sizeof path);
    kv_write(path, key, value);
}

int disk_scratch(const dev_disk *d)
{
    char val[16] = "";
    disk_gets(d, "scratch", val, sizeof val);
    return strcmp(val, "full") == 0 ? SCRATCH_FULL : strcmp(val, "short") == 0 ? SCRATCH_SHORT : SCRATCH_NONE;
}

int disk_owned(const dev_disk *d)
{
    char val[16] = "";
    disk_gets(d, "owner", val, sizeof val);
    return dev_is_sed(d) && strcmp(val, "fde") == 0;
}

/* ---- scratch-space files ---- */

static int dt_path(const dev_disk *d, const char *name, char *out, size_t n)
{
    char state[600], clean[128];
    if (!name || !*name)
        return -1;
    disk_path(d, state, sizeof state);
    snprintf(clean, sizeof clean, "%s", name);
    for (char *p = clean; *p; p++)
        if (*p == '/' || *p == '\\' || (p == clean && *p == '.'))
            *p = '_';
    snprintf(out, n, "%s/disk%d/files/%s", dev_dir(), d->index, clean);
    return 0;
}

static int has_scratch(const dev_disk *d)
{
    return disk_scratch(d) != SCRATCH_NONE || disk_owned(d);
}

int dt_read(const dev_disk *d, const char *name, void *buf, int size)
{
    char path[700];
    if (!buf || size < 0 || dt_path(d, name, path, sizeof path) != 0)
        return DEV_BAD_PARAM;
    if (!has_scratch(d))
        return DEV_GET_FAILED;
    dev_lock();
    FILE *f = fopen(path, "rb");
    int n = 0;
    if (f)
    {
        fseek(f, 0, SEEK_END);
        long length = ftell(f);
        rewind(f);
        n = length > size ? DEV_BAD_PARAM : (int)fread(buf, 1, length, f);
        fclose(f);
    }
    dev_unlock();
    return n;
}

int dt_write(const dev_disk *d, const char *name, const void *data, int size)
{
    char path[700], tmp[710];
    if ((!data && size > 0) || size < 0 || dt_path(d, name, path, sizeof path) != 0)
        return DEV_BAD_PARAM;
    if (!has_scratch(d))
        return DEV_SET_FAILED;
    dev_lock();
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *f = fopen(tmp, "wb");
    int n = DEV_SET_FAILED;
    if (f)
    {
        n = (int)fwrite(data, 1, size, f);
        if (fclose(f) == 0 && n == size)
            rename(tmp, path);
        else
            n = DEV_SET_FAILED;
    }
    dev_unlock();
    return n;
}

int dt_size(const dev_disk *d, const char *name)
{
    char path[700];
    struct stat st;
    if (dt_path(d, name, path, sizeof path) != 0)
        return DEV_BAD_PARAM;
    if (!has_scratch(d))
        return DEV_GET_FAILED;
    return stat(path, &st) == 0 ? (int)st.st_size : 0;
}

static void dt_wipe(const dev_disk *d)
{
    char base[600], path[900];
    struct dirent *e;
    snprintf(base, sizeof base, "%s/disk%d/files", dev_dir(), d->index);
    DIR *dp = opendir(base);
    while (dp && (e = readdir(dp)) != NULL)
    {
        if (e->d_name[0] == '.')
            continue;
        snprintf(path, sizeof path, "%s/%s", base, e->d_name);
        unlink(path);
    }
    if (dp)
        closedir(dp);
}

/* ---- work shared by several stand-ins ---- */

int dev_set_key(const dev_disk *d, const char *key, const char *base64, int length)
{
    unsigned char raw[128];
    char hex[257];
    int n = base64 && length > 0 ? dev_base64(base64, length, raw, sizeof raw) : -1;
    if (n <= 0)
        return DEV_KEY_INVALID;
    for (int i = 0; i < n; i++)
        sprintf(hex + 2 * i, "%02x", raw[i]);
    disk_sets(d, key, hex);
    disk_set(d, "keyset", 1);
    return DEV_OK;
}

/* gives a plain disk a short scratch space with the given keys and settings: 1 done, 0 failed */
int dev_provision(const dev_disk *d, const char *groupGuid, const char *deviceId, const char *diskId,
                  const char *dek64, int dekLength, int status, int type, int bypass, int fips)
{
    int ok = 0;
    dev_lock();
    if (disk_scratch(d) == SCRATCH_NONE && !disk_owned(d) && diskId && *diskId)
    {
        disk_sets(d, "scratch", "short");
        disk_sets(d, "groupguid", groupGuid ? groupGuid : "");
        disk_sets(d, "deviceid", deviceId ? deviceId : "");
        disk_set(d, "status", status);
        disk_set(d, "type", type);
        disk_set(d, "bypass", bypass & 0xff ? 1 : 0);
        disk_set(d, "fips", fips);
        disk_set(d, "encrypted", 0);
        disk_set(d, "keyset", 0);
        disk_sets(d, "dek", NULL);
        if (dek64 && dekLength > 0)
            dev_set_key(d, "dek", dek64, dekLength);
        ok = dt_write(d, "DiskID", diskId, (int)strlen(diskId)) > 0;
    }
    dev_unlock();
    return ok;
}

void dev_unprovision(const dev_disk *d)
{
    dev_lock();
    dt_wipe(d);
    disk_sets(d, "scratch", "none");
    disk_set(d, "status", 0);
    disk_set(d, "encrypted", 0);
    disk_set(d, "keyset", 0);
    disk_sets(d, "dek", NULL);
    disk_sets(d, "driverkey", NULL);
    dev_unlock();
}

void dev_kill_disk(const dev_disk *d, int reason)
{
    dev_lock();
    dt_wipe(d);
    disk_set(d, "keyset", 0);
    disk_sets(d, "dek", NULL);
    disk_sets(d, "driverkey", NULL);
    disk_set(d, "killed", 1);
    disk_set(d, "killreason", reason);
    dev_unlock();
    dev_event("disk %d (%s) killed, reason %d: keys and scratch-space files wiped", d->index, d->serial, reason);
}

/* an SED is locked by this product (its preboot written when given): 1 done, 0 failed */
int dev_sed_install(const dev_disk *d, const char *prebootImage)
{
    char owner[16] = "";
    disk_gets(d, "owner", owner, sizeof owner);
    if (!dev_is_sed(d) || (strcmp(owner, "none") != 0 && strcmp(owner, "fde") != 0))
        return 0;
    if (prebootImage && *prebootImage && dev_write_preboot("sed", NULL, &prebootImage, 1) < 0)
        return 0;
    disk_sets(d, "owner", "fde");
    disk_set(d, "loggedin", 1);
    disk_set(d, "killed", 0);
    return 1;
}

int dev_sed_uninstall(const dev_disk *d)
{
    if (!disk_owned(d))
        return 0;
    dt_wipe(d);
    disk_sets(d, "owner", "none");
    disk_set(d, "loggedin", 0);
    return 1;
}

int dev_sed_login(const dev_disk *d)
{
    if (!disk_owned(d) || disk_get(d, "killed", 0))
        return 0;
    disk_set(d, "loggedin", 1);
    return 1;
}

/* one block of encryption (or decryption): moves the encrypted part of the disk one step */
unsigned long long dev_step(const dev_disk *d, int decrypt)
{
    unsigned long long step = (d->size + STEPS - 1) / STEPS;
    dev_lock();
    unsigned long long done = (unsigned long long)disk_get(d, "encrypted", 0);
    if (decrypt)
        done = done > step ? done - step : 0;
    else
        done = done + step < d->size ? done + step : d->size;
    disk_set(d, "encrypted", (long long)done);
    dev_unlock();
    usleep(STEP_USEC);
    return done;
}

/* writes the final preboot file from the images (when a file is named) and records the preboot:
   its length, or -1 when an image cannot be read */
int dev_write_preboot(const char *kind, const char *finalFile, const char **images, int count)
{
    char buf[65536], list[2048] = "";
    long total = 0;
    FILE *out = NULL;
    if (finalFile && *finalFile && (out = fopen(finalFile, "wb")) == NULL)
        return -1;
    for (int i = 0; i < count; i++)
    {
        FILE *in = images[i] ? fopen(images[i], "rb") : NULL;
        size_t n;
        if (!in)
        {
            if (out)
                fclose(out);
            return -1;
        }
        while ((n = fread(buf, 1, sizeof buf, in)) > 0)
        {
            if (out)
                fwrite(buf, 1, n, out);
            total += (long)n;
        }
        fclose(in);
        snprintf(list + strlen(list), sizeof list - strlen(list), "%s%s", i ? ";" : "", images[i]);
    }
    if (out)
        fclose(out);
    dev_lock();
    dev_sets("preboot", "kind", kind);
    dev_sets("preboot", "images", list);
    dev_sets("preboot", "final", finalFile ? finalFile : "");
    dev_set("preboot", "bytes", total);
    dev_set("preboot", "written", (long long)time(NULL));
    dev_unlock();
    dev_event("%s preboot written: %ld bytes from %s%s%s", kind, total, list, finalFile ? " to " : "",
              finalFile ? finalFile : "");
    return (int)total;
}

/* installs a software preboot (kind software or uefi) on the system disk and gives the disk its full scratch
   space with the settings the installer handed to FDEInstall before (the "install" file): 1 done, 0 failed */
int dev_install_preboot(const char *kind, const char **images, int count, const char *finalFile,
                        const unsigned char *key, unsigned int keyLength, int bypass,
                        const unsigned char *bootOption, unsigned int bootOptionLength)
{
    dev_disk d;
    char diskId[128] = "", option[256] = "";
    if (dev_system_disk(&d) != 0 || disk_owned(&d) || dev_write_preboot(kind, finalFile, images, count) < 0)
        return 0;
    dev_lock();
    disk_sets(&d, "scratch", "full");
    disk_set(&d, "status", dev_get("install", "status", ST_TAKENOACTION));
    disk_set(&d, "type", dev_get("install", "type", -1));
    disk_set(&d, "fips", dev_get("install", "fips", 0));
    disk_set(&d, "numlock", dev_get("install", "numlock", 1));
    disk_set(&d, "debug", dev_get("install", "debug", 0));
    disk_set(&d, "framebuffer", dev_get("install", "framebuffer", 0));
    disk_set(&d, "unattended", dev_get("install", "unattended", 0));
    disk_set(&d, "bypass", (bypass & 0xff) ? 1 : 0);
    disk_set(&d, "encrypted", 0);
    disk_set(&d, "killed", 0);
    if (bootOption && bootOptionLength < sizeof option)
    {
        memcpy(option, bootOption, bootOptionLength);
        disk_sets(&d, "bootoption", option);
    }
    int ok = dev_set_key(&d, "dek", (const char *)key, (int)keyLength) == DEV_OK;
    if (ok && dev_gets("install", "diskid", diskId, sizeof diskId) && diskId[0])
        ok = dt_write(&d, "DiskID", diskId, (int)strlen(diskId)) > 0;
    dev_unlock();
    if (!ok)
    {
        dev_unprovision(&d);
        dev_remove("preboot");
        return 0;
    }
    dev_event("%s preboot installed on disk %d", kind, d.index);
    return 1;
}

/* ---- marshaling helpers ---- */

/* UTF-16LE (CharSet.Unicode, LPWStr) to UTF-8 */
void dev_wide(const void *utf16, char *out, size_t size)
{
    const unsigned char *w = utf16;
    size_t o = 0;
    if (!size)
        return;
    for (; w && (w[0] || w[1]); w += 2)
    {
        unsigned c = w[0] | (w[1] << 8);
        if (c >= 0xD800 && c < 0xDC00 && (w[2] | (w[3] << 8)) >= 0xDC00)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + ((w[2] | (w[3] << 8)) - 0xDC00);
            w += 2;
        }
        char b[4];
        int n = c < 0x80 ? (b[0] = c, 1)
              : c < 0x800 ? (b[0] = 0xC0 | c >> 6, b[1] = 0x80 | (c & 63), 2)
              : c < 0x10000 ? (b[0] = 0xE0 | c >> 12, b[1] = 0x80 | ((c >> 6) & 63), b[2] = 0x80 | (c & 63), 3)
              : (b[0] = 0xF0 | c >> 18, b[1] = 0x80 | ((c >> 12) & 63), b[2] = 0x80 | ((c >> 6) & 63),
                 b[3] = 0x80 | (c & 63), 4);
        if (o + n >= size)
            break;
        memcpy(out + o, b, n);
        o += n;
    }
    out[o] = 0;
}

/* a GUID handed over as a byte[] without a length (e.g. Encoding.ASCII.GetBytes("{...}")) */
void dev_guid(const unsigned char *bytes, char *out, size_t size)
{
    size_t n = 0;
    while (bytes && n + 1 < size && n < 38 && bytes[n] &&
           (strchr("0123456789abcdefABCDEF{}-", bytes[n]) != NULL))
    {
        out[n] = (char)bytes[n];
        n++;
    }
    if (size)
        out[n] = 0;
}

int dev_base64(const char *in, int length, unsigned char *out, int size)
{
    static const char abc[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    int bits = 0, count = 0, n = 0;
    for (int i = 0; i < length && in[i] && in[i] != '='; i++)
    {
        const char *p = strchr(abc, in[i]);
        if (!p)
            return -1;
        bits = (bits << 6) | (int)(p - abc);
        count += 6;
        if (count >= 8)
        {
            count -= 8;
            if (n >= size)
                return -1;
            out[n++] = (unsigned char)(bits >> count);
        }
    }
    return n;
}
