/*
 * Stand-in for the Windows system DLLs kernel32.dll, advapi32.dll, user32.dll and shell32.dll,
 * for the functions the programs P/Invoke on their jobs' paths. One library, libwin32.so, beside
 * the assemblies; a <dllmap> in the .config of each assembly that declares such a DllImport sends
 * "kernel32.dll", "kernel32", "advapi32.dll", "user32.dll" and "shell32.dll" (any case) here.
 *
 * Mono looks an entry point up by its plain name first, then with "A" (CharSet Ansi or Auto,
 * strings in UTF-8) or "W" (CharSet Unicode, strings in UTF-16). Like the real DLLs, a function
 * that takes strings is exported only as its A and/or W form, the ones the callers reach.
 *
 * State lives in files under the folder named by the environment variable FDE_WIN32_ROOT
 * (default /var/lib/fde-win32):
 *   registry/<HIVE>/<key>/<key>/...   one folder per registry key (names lower-cased: the
 *                                     registry ignores case); one file "@<value name>" per value,
 *                                     a 4-byte little-endian type followed by the data (strings
 *                                     kept in UTF-16 as Windows keeps them)
 *   Users/<user>/AppData/Local        SHGetFolderPath(CSIDL_LOCAL_APPDATA); the default profile is
 *                                     Users/Default
 *   Windows/                          the Windows folder: INI files named without a folder,
 *                                     Windows/SysWOW64 for GetSystemWow64Directory
 *
 * kernel32
 *   AttachConsole, FreeConsole       TRUE: a Linux process already shares its parent's terminal and
 *                                    keeps it (AttachConsole fails for a process that is not there)
 *   OpenEventA                       NULL, ERROR_FILE_NOT_FOUND: nothing here creates named events
 *   SetEvent                         FALSE, ERROR_INVALID_HANDLE: no handle here is an event
 *   CloseHandle                      closes a handle from CreateFileA
 *   CreateFileA                      opens a file; "\\.\C:", the system volume, opens "/"
 *   DeviceIoControl                  IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS on a volume: the disk under
 *                                    its file system (disk N = the Nth of /sys/block's hardware
 *                                    disks by name), partition start and length; a volume on no
 *                                    disk (overlay, tmpfs) fails with ERROR_INVALID_FUNCTION
 *   LoadLibraryW                     dlopen
 *   MoveFileExW                      renames; MOVEFILE_DELAY_UNTIL_REBOOT records the request in
 *                                    HKLM\SYSTEM\CurrentControlSet\Control\Session Manager
 *                                    PendingFileRenameOperations, as Windows does
 *   Get/WritePrivateProfileStringA   read and write INI files
 *   GetSystemWow64DirectoryA         Windows/SysWOW64 on a 64-bit machine; 0 on a 32-bit one
 *   GetVersionExA                    Windows 10 workstation, version 10.0.19045 (22H2), no service pack
 * advapi32
 *   RegOpenKeyExW, RegCreateKeyExA, RegQueryValueExA/W, RegSetValueExA/W, RegCloseKey
 *                                    on the files above; KEY_WOW64_32KEY sees HKLM\SOFTWARE through
 *                                    SOFTWARE\WOW6432Node as on 64-bit Windows; volatile keys are kept
 *                                    like the others
 * user32
 *   GetForegroundWindow              the calling process's own window: no other process's windows
 *                                    are visible from here
 *   GetWindowThreadProcessId         for that window, the process and its main thread
 *   GetKeyboardLayout                US English, 0x04090409
 *   SendMessageA                     0, ERROR_INVALID_WINDOW_HANDLE: no window procedure is reachable
 * shell32
 *   SHGetFolderPathA                 CSIDL_LOCAL_APPDATA of the default (token -1) or current user
 *
 * Failures set errno to the Win32 error code, which Mono hands to Marshal.GetLastWin32Error.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <pthread.h>
#include <pwd.h>
#include <signal.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <sys/types.h>
#include <sys/utsname.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;
typedef void *HANDLE;

#define ERROR_SUCCESS               0
#define ERROR_INVALID_FUNCTION      1
#define ERROR_FILE_NOT_FOUND        2
#define ERROR_PATH_NOT_FOUND        3
#define ERROR_ACCESS_DENIED         5
#define ERROR_INVALID_HANDLE        6
#define ERROR_NOT_ENOUGH_MEMORY     8
#define ERROR_NOT_SAME_DEVICE       17
#define ERROR_FILE_EXISTS           80
#define ERROR_INVALID_PARAMETER     87
#define ERROR_DISK_FULL             112
#define ERROR_CALL_NOT_IMPLEMENTED  120
#define ERROR_INSUFFICIENT_BUFFER   122
#define ERROR_MOD_NOT_FOUND         126
#define ERROR_ALREADY_EXISTS        183
#define ERROR_BAD_EXE_FORMAT        193
#define ERROR_MORE_DATA             234
#define ERROR_INVALID_WINDOW_HANDLE 1400

#define REG_SZ        1
#define REG_EXPAND_SZ 2
#define REG_MULTI_SZ  7
#define REG_CREATED_NEW_KEY     1
#define REG_OPENED_EXISTING_KEY 2
#define KEY_QUERY_VALUE    0x0001
#define KEY_SET_VALUE      0x0002
#define KEY_CREATE_SUB_KEY 0x0004
#define KEY_WOW64_32KEY    0x0200
#define KEY_READ           0x20019
#define KEY_WRITE          0x20006
#define KEY_ALL_ACCESS     0xF003F

#define S_OK         0
#define E_FAIL       ((int32_t)0x80004005)
#define E_INVALIDARG ((int32_t)0x80070057)
#define CSIDL_LOCAL_APPDATA 0x001C
#define MAX_PATH 260

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)

static int fail(int code) { errno = code; return code; }

static int win32_error(int e)
{
    switch (e) {
    case ENOENT: return ERROR_FILE_NOT_FOUND;
    case ENOTDIR: return ERROR_PATH_NOT_FOUND;
    case EACCES: case EPERM: case EROFS: case EISDIR: return ERROR_ACCESS_DENIED;
    case EEXIST: return ERROR_FILE_EXISTS;
    case ENOSPC: return ERROR_DISK_FULL;
    case ENOMEM: return ERROR_NOT_ENOUGH_MEMORY;
    case EXDEV: return ERROR_NOT_SAME_DEVICE;
    default: return ERROR_INVALID_FUNCTION;
    }
}

/* ---------- strings: Mono passes Ansi strings as UTF-8 and Unicode strings as UTF-16 ---------- */

static size_t wlen(const WCHAR *s) { size_t n = 0; while (s[n]) n++; return n; }

/* n units of UTF-16 to UTF-8 (NULs included); the result is NUL-terminated, *out_len excludes that NUL. */
static char *to_utf8(const WCHAR *s, size_t n, size_t *out_len)
{
    char *o = malloc(n * 3 + 1), *p = o;
    if (!o) return NULL;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] <= 0xDFFF)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        else if (c >= 0xD800 && c <= 0xDFFF)
            c = 0xFFFD;
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    if (out_len) *out_len = (size_t)(p - o);
    return o;
}

/* n bytes of UTF-8 to UTF-16 (NULs included); *out_units excludes the added terminating 0. */
static WCHAR *to_utf16(const char *str, size_t n, size_t *out_units)
{
    const unsigned char *s = (const unsigned char *)str;
    WCHAR *o = malloc((n + 1) * sizeof(WCHAR)), *p = o;
    if (!o) return NULL;
    for (size_t i = 0; i < n;) {
        uint32_t c = s[i];
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (c >= 0x80 && c < 0xC0) extra = -1;
        for (int k = 1; extra > 0 && k <= extra; k++)
            if (i + k >= n || (s[i + k] & 0xC0) != 0x80) extra = -1;
        if (extra < 0) { *p++ = 0xFFFD; i++; continue; }
        if (extra) {
            c &= 0x3F >> extra;
            for (int k = 1; k <= extra; k++) c = (c << 6) | (s[i + k] & 0x3F);
        }
        i += 1 + extra;
        if (c >= 0x10000) { c -= 0x10000; *p++ = 0xD800 + (c >> 10); *p++ = 0xDC00 + (c & 0x3FF); }
        else *p++ = (WCHAR)c;
    }
    *p = 0;
    if (out_units) *out_units = (size_t)(p - o);
    return o;
}

/* ---------- the state folder ---------- */

static const char *state_root(void)
{
    const char *r = getenv("FDE_WIN32_ROOT");
    return (r && *r) ? r : "/var/lib/fde-win32";
}

static int mkdir_p(const char *path)
{
    char buf[PATH_MAX];
    if (snprintf(buf, sizeof buf, "%s", path) >= (int)sizeof buf) return ENAMETOOLONG;
    for (char *p = buf + 1; *p; p++) {
        if (*p != '/') continue;
        *p = 0;
        if (mkdir(buf, 0755) != 0 && errno != EEXIST) return errno;
        *p = '/';
    }
    if (mkdir(buf, 0755) != 0 && errno != EEXIST) return errno;
    return 0;
}

static int is_dir(const char *path) { struct stat st; return stat(path, &st) == 0 && S_ISDIR(st.st_mode); }

/* ---------- handles: kernel objects, registry keys and windows this library gave out ---------- */

enum kind { K_FREE, K_FILE, K_VOLUME, K_KEY, K_WINDOW };
struct object { enum kind kind; int fd; char *path; DWORD access; pid_t pid; };

static pthread_mutex_t table_lock = PTHREAD_MUTEX_INITIALIZER;
static struct object *table;
static size_t table_size;

/* Handle values are multiples of 4, as on Windows. */
static HANDLE handle_new(struct object o)
{
    pthread_mutex_lock(&table_lock);
    size_t i;
    for (i = 0; i < table_size && table[i].kind != K_FREE; i++) ;
    if (i == table_size) {
        struct object *t = realloc(table, (table_size + 16) * sizeof *t);
        if (!t) { pthread_mutex_unlock(&table_lock); return NULL; }
        memset(t + table_size, 0, 16 * sizeof *t);
        table = t;
        table_size += 16;
    }
    table[i] = o;
    pthread_mutex_unlock(&table_lock);
    return (HANDLE)(uintptr_t)((i + 1) * 4);
}

/* Copies out the object behind h when it is of one of the kinds asked (a bit mask); 0 when not. */
static int handle_get(HANDLE h, unsigned kinds, struct object *out)
{
    uintptr_t v = (uintptr_t)h;
    int ok = 0;
    pthread_mutex_lock(&table_lock);
    if (v && v % 4 == 0 && v / 4 <= table_size) {
        struct object *o = &table[v / 4 - 1];
        if (o->kind != K_FREE && (kinds & (1u << o->kind))) {
            *out = *o;
            out->path = o->path ? strdup(o->path) : NULL;
            ok = 1;
        }
    }
    pthread_mutex_unlock(&table_lock);
    return ok;
}

static int handle_free(HANDLE h, unsigned kinds)
{
    uintptr_t v = (uintptr_t)h;
    int ok = 0;
    pthread_mutex_lock(&table_lock);
    if (v && v % 4 == 0 && v / 4 <= table_size) {
        struct object *o = &table[v / 4 - 1];
        if (o->kind != K_FREE && (kinds & (1u << o->kind))) {
            if (o->kind == K_FILE || o->kind == K_VOLUME) close(o->fd);
            free(o->path);
            memset(o, 0, sizeof *o);
            ok = 1;
        }
    }
    pthread_mutex_unlock(&table_lock);
    return ok;
}

/* ====================================== kernel32 ====================================== */

BOOL AttachConsole(int32_t dwProcessId)
{
    if (dwProcessId == -1 || (dwProcessId > 0 && (kill((pid_t)dwProcessId, 0) == 0 || errno == EPERM)))
        return 1;
    fail(ERROR_INVALID_PARAMETER);
    return 0;
}

BOOL FreeConsole(void) { return 1; }

HANDLE OpenEventA(DWORD dwDesiredAccess, BOOL bInheritHandle, const char *lpName)
{
    (void)dwDesiredAccess; (void)bInheritHandle; (void)lpName;
    fail(ERROR_FILE_NOT_FOUND);
    return NULL;
}

BOOL SetEvent(HANDLE hEvent)
{
    (void)hEvent;
    fail(ERROR_INVALID_HANDLE);
    return 0;
}

BOOL CloseHandle(HANDLE hObject)
{
    if (handle_free(hObject, 1u << K_FILE | 1u << K_VOLUME)) return 1;
    fail(ERROR_INVALID_HANDLE);
    return 0;
}

#define GENERIC_READ  0x80000000u
#define GENERIC_WRITE 0x40000000u

HANDLE CreateFileA(const char *lpFileName, DWORD dwDesiredAccess, DWORD dwShareMode, void *lpSecurityAttributes,
                   DWORD dwCreationDisposition, DWORD dwFlagsAndAttributes, HANDLE hTemplateFile)
{
    (void)dwShareMode; (void)lpSecurityAttributes; (void)dwFlagsAndAttributes; (void)hTemplateFile;
    if (!lpFileName) { fail(ERROR_INVALID_PARAMETER); return INVALID_HANDLE_VALUE; }
    struct object o = { 0 };
    if (strncmp(lpFileName, "\\\\.\\", 4) == 0) {
        /* The device namespace: only the system volume C: is here, the root file system. */
        if (strcasecmp(lpFileName + 4, "C:") != 0) { fail(ERROR_FILE_NOT_FOUND); return INVALID_HANDLE_VALUE; }
        o.kind = K_VOLUME;
        o.fd = open("/", O_RDONLY | O_DIRECTORY | O_CLOEXEC);
    } else {
        int flags = (dwDesiredAccess & GENERIC_WRITE) ? ((dwDesiredAccess & GENERIC_READ) ? O_RDWR : O_WRONLY) : O_RDONLY;
        switch (dwCreationDisposition) {
        case 1: flags |= O_CREAT | O_EXCL; break;  /* CREATE_NEW */
        case 2: flags |= O_CREAT | O_TRUNC; break; /* CREATE_ALWAYS */
        case 3: break;                             /* OPEN_EXISTING */
        case 4: flags |= O_CREAT; break;           /* OPEN_ALWAYS */
        case 5: flags |= O_TRUNC; break;           /* TRUNCATE_EXISTING */
        default: fail(ERROR_INVALID_PARAMETER); return INVALID_HANDLE_VALUE;
        }
        o.kind = K_FILE;
        o.fd = open(lpFileName, flags | O_CLOEXEC, 0644);
    }
    if (o.fd < 0) { fail(win32_error(errno)); return INVALID_HANDLE_VALUE; }
    HANDLE h = handle_new(o);
    if (!h) { close(o.fd); fail(ERROR_NOT_ENOUGH_MEMORY); return INVALID_HANDLE_VALUE; }
    return h;
}

#define IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS 0x00560000u

struct disk_extent { DWORD DiskNumber; int64_t StartingOffset; int64_t ExtentLength; };
struct volume_disk_extents { DWORD NumberOfDiskExtents; struct disk_extent Extents[1]; };

static long long read_number(const char *dir, const char *name)
{
    char path[PATH_MAX];
    long long v = -1;
    snprintf(path, sizeof path, "%s/%s", dir, name);
    FILE *f = fopen(path, "r");
    if (f) { if (fscanf(f, "%lld", &v) != 1) v = -1; fclose(f); }
    return v;
}

static int by_name(const struct dirent **a, const struct dirent **b) { return strcmp((*a)->d_name, (*b)->d_name); }

/* Disk N is the Nth, by name, of the disks in /sys/block that are hardware (have a device). */
static long disk_number(const char *disk)
{
    struct dirent **names;
    int n = scandir("/sys/block", &names, NULL, by_name);
    long number = -1, index = 0;
    for (int i = 0; i < n; i++) {
        char path[PATH_MAX];
        snprintf(path, sizeof path, "/sys/block/%s/device", names[i]->d_name);
        if (access(path, F_OK) == 0) {
            if (number < 0 && strcmp(names[i]->d_name, disk) == 0) number = index;
            index++;
        }
        free(names[i]);
    }
    if (n >= 0) free(names);
    return number;
}

BOOL DeviceIoControl(HANDLE hDevice, DWORD dwIoControlCode, void *lpInBuffer, DWORD nInBufferSize,
                     void *lpOutBuffer, DWORD nOutBufferSize, DWORD *lpBytesReturned, void *lpOverlapped)
{
    (void)lpInBuffer; (void)nInBufferSize; (void)lpOverlapped;
    struct object o;
    if (!handle_get(hDevice, 1u << K_FILE | 1u << K_VOLUME, &o)) { fail(ERROR_INVALID_HANDLE); return 0; }
    free(o.path);
    if (o.kind != K_VOLUME || dwIoControlCode != IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS) { fail(ERROR_INVALID_FUNCTION); return 0; }

    struct stat st;
    char link[64], dev[PATH_MAX], disk[PATH_MAX];
    if (fstat(o.fd, &st) != 0) { fail(win32_error(errno)); return 0; }
    snprintf(link, sizeof link, "/sys/dev/block/%u:%u", major(st.st_dev), minor(st.st_dev));
    if (!realpath(link, dev)) { fail(ERROR_INVALID_FUNCTION); return 0; }   /* not on a block device */
    long long start = 0, size = read_number(dev, "size");
    if (read_number(dev, "partition") > 0) {
        start = read_number(dev, "start");
        snprintf(disk, sizeof disk, "%s", dev);
        *strrchr(disk, '/') = 0;
    } else {
        snprintf(disk, sizeof disk, "%s", dev);
    }
    long number = disk_number(strrchr(disk, '/') + 1);
    if (number < 0 || start < 0 || size < 0) { fail(ERROR_INVALID_FUNCTION); return 0; }

    if (!lpOutBuffer || nOutBufferSize < sizeof(struct volume_disk_extents)) { fail(ERROR_INSUFFICIENT_BUFFER); return 0; }
    struct volume_disk_extents *out = lpOutBuffer;
    out->NumberOfDiskExtents = 1;
    out->Extents[0].DiskNumber = (DWORD)number;
    out->Extents[0].StartingOffset = start * 512;
    out->Extents[0].ExtentLength = size * 512;
    if (lpBytesReturned) *lpBytesReturned = sizeof(struct volume_disk_extents);
    return 1;
}

HANDLE LoadLibraryW(const WCHAR *lpFileName)
{
    if (!lpFileName) { fail(ERROR_INVALID_PARAMETER); return NULL; }
    char *path = to_utf8(lpFileName, wlen(lpFileName), NULL);
    if (!path) { fail(ERROR_NOT_ENOUGH_MEMORY); return NULL; }
    void *h = dlopen(path, RTLD_NOW | RTLD_LOCAL);
    int missing = !h && strchr(path, '/') && access(path, F_OK) != 0;
    free(path);
    if (!h) fail(missing ? ERROR_MOD_NOT_FOUND : ERROR_BAD_EXE_FORMAT);
    return h;
}

/* ---------- INI files ---------- */

static char *profile_path(const char *name)
{
    char *p;
    if (strchr(name, '/')) return strdup(name);
    if (asprintf(&p, "%s/Windows", state_root()) < 0) return NULL;
    mkdir_p(p);
    free(p);
    if (asprintf(&p, "%s/Windows/%s", state_root(), name) < 0) return NULL;
    return p;
}

struct lines { char **v; size_t n; int crlf; };

static void lines_free(struct lines *l) { for (size_t i = 0; i < l->n; i++) free(l->v[i]); free(l->v); }

/* Reads the file into lines without their line ends; errno-style result. */
static int lines_read(const char *path, struct lines *l)
{
    memset(l, 0, sizeof *l);
    l->crlf = 1;
    FILE *f = fopen(path, "rb");
    if (!f) return errno;
    char *line = NULL;
    size_t cap = 0;
    ssize_t len;
    int first = 1;
    while ((len = getline(&line, &cap, f)) >= 0) {
        if (len && line[len - 1] == '\n') line[--len] = 0;
        if (first) { l->crlf = len && line[len - 1] == '\r'; first = 0; }
        if (len && line[len - 1] == '\r') line[--len] = 0;
        char **v = realloc(l->v, (l->n + 1) * sizeof *v);
        if (!v) break;
        l->v = v;
        l->v[l->n++] = strdup(line);
    }
    free(line);
    fclose(f);
    return 0;
}

/* Trims blanks in place; returns the start. */
static char *trim(char *s, size_t *len)
{
    size_t n = strlen(s);
    while (n && (s[n - 1] == ' ' || s[n - 1] == '\t')) n--;
    while (n && (*s == ' ' || *s == '\t')) { s++; n--; }
    if (len) *len = n;
    return s;
}

/* The section name of a "[name]" line (copied into name), or 0 when the line is not one. */
static int section_of(const char *line, char *name, size_t size)
{
    char *copy = strdup(line), *t = trim(copy, NULL), *end;
    int ok = t[0] == '[' && (end = strchr(t, ']')) != NULL;
    if (ok) { *end = 0; size_t n; char *s = trim(t + 1, &n); snprintf(name, size, "%.*s", (int)n, s); }
    free(copy);
    return ok;
}

/* The key of a "key=value" line (copied into key) and the offset of its value, or -1. */
static long key_of(const char *line, char *key, size_t size)
{
    const char *eq = strchr(line, '=');
    if (!eq) return -1;
    char *copy = strndup(line, (size_t)(eq - line));
    size_t n;
    char *k = trim(copy, &n);
    snprintf(key, size, "%.*s", (int)n, k);
    free(copy);
    return (long)(eq - line) + 1;
}

static void list_add(char **list, size_t *len, const char *name)
{
    size_t n = strlen(name) + 1;
    char *l = realloc(*list, *len + n);
    if (!l) return;
    memcpy(l + *len, name, n);
    *list = l;
    *len += n;
}

/* Copies a list of NUL-terminated strings ending with an extra NUL, as Windows cuts it. */
static DWORD copy_list(char *out, DWORD size, const char *list, size_t len)
{
    if (size < 2) { if (size) out[0] = 0; return 0; }
    if (len + 1 <= size) { memcpy(out, list, len); out[len] = 0; return (DWORD)len; }
    memcpy(out, list, size - 2);
    out[size - 2] = 0; out[size - 1] = 0;
    return size - 2;
}

DWORD GetPrivateProfileStringA(const char *lpAppName, const char *lpKeyName, const char *lpDefault,
                               char *lpReturnedString, DWORD nSize, const char *lpFileName)
{
    struct lines l;
    char name[1024], *list = NULL;
    size_t listlen = 0;
    const char *value = NULL;
    size_t vlen = 0;
    int in_section = 0, err;
    char *path = lpFileName ? profile_path(lpFileName) : NULL;
    if (!path) { fail(ERROR_INVALID_PARAMETER); return 0; }
    err = lines_read(path, &l);
    free(path);
    for (size_t i = 0; !err && i < l.n && !value; i++) {
        if (section_of(l.v[i], name, sizeof name)) {
            in_section = lpAppName && strcasecmp(name, lpAppName) == 0;
            if (!lpAppName) list_add(&list, &listlen, name);   /* all section names */
            continue;
        }
        long at;
        if (!in_section || (at = key_of(l.v[i], name, sizeof name)) < 0) continue;
        if (!lpKeyName) list_add(&list, &listlen, name);   /* all keys of the section */
        else if (strcasecmp(name, lpKeyName) == 0) {
            value = trim(l.v[i] + at, &vlen);
            if (vlen >= 2 && (value[0] == '"' || value[0] == '\'') && value[vlen - 1] == value[0]) { value++; vlen -= 2; }
        }
    }
    DWORD r;
    if (!lpAppName || !lpKeyName) {
        r = copy_list(lpReturnedString, nSize, list ? list : "", listlen);
    } else {
        char *def = NULL;
        if (!value) {                         /* the default, without trailing blanks */
            def = strdup(lpDefault ? lpDefault : "");
            vlen = strlen(def);
            while (vlen && def[vlen - 1] == ' ') def[--vlen] = 0;
            value = def;
        }
        if (nSize == 0) r = 0;
        else {
            r = (DWORD)(vlen < nSize ? vlen : nSize - 1);
            memcpy(lpReturnedString, value, r);
            lpReturnedString[r] = 0;
        }
        free(def);
    }
    free(list);
    lines_free(&l);
    if (err) fail(win32_error(err));   /* no file: the default, and ERROR_FILE_NOT_FOUND */
    return r;
}

BOOL WritePrivateProfileStringA(const char *lpAppName, const char *lpKeyName, const char *lpString, const char *lpFileName)
{
    if (!lpAppName || !lpFileName) { fail(ERROR_INVALID_PARAMETER); return 0; }
    char *path = profile_path(lpFileName);
    if (!path) { fail(ERROR_NOT_ENOUGH_MEMORY); return 0; }
    struct lines l;
    int err = lines_read(path, &l);
    if (err && err != ENOENT) { free(path); lines_free(&l); fail(win32_error(err)); return 0; }

    /* Find the section [start, end) and the key line in it. */
    char name[1024];
    long start = -1, end = (long)l.n, keyline = -1, last = -1;
    for (size_t i = 0; i < l.n; i++) {
        if (section_of(l.v[i], name, sizeof name)) {
            if (start >= 0) { end = (long)i; break; }
            if (strcasecmp(name, lpAppName) == 0) start = last = (long)i;
            continue;
        }
        if (start < 0) continue;
        if (*trim(l.v[i], NULL)) last = (long)i;
        if (lpKeyName && keyline < 0 && key_of(l.v[i], name, sizeof name) >= 0 && strcasecmp(name, lpKeyName) == 0)
            keyline = (long)i;
    }

    char *added[2] = { NULL, NULL };
    long drop_from = -1, drop_to = -1, insert_at = -1;
    if (!lpKeyName) {                          /* delete the section */
        if (start >= 0) { drop_from = start; drop_to = end; }
    } else if (!lpString) {                    /* delete the key */
        if (keyline >= 0) { drop_from = keyline; drop_to = keyline + 1; }
    } else {
        char *kv;
        if (asprintf(&kv, "%s=%s", lpKeyName, lpString) < 0) { free(path); lines_free(&l); fail(ERROR_NOT_ENOUGH_MEMORY); return 0; }
        if (keyline >= 0) { free(l.v[keyline]); l.v[keyline] = kv; }
        else if (start >= 0) { added[0] = kv; insert_at = last + 1; }
        else {
            if (asprintf(&added[0], "[%s]", lpAppName) < 0) { free(kv); free(path); lines_free(&l); fail(ERROR_NOT_ENOUGH_MEMORY); return 0; }
            added[1] = kv;
            insert_at = (long)l.n;
        }
    }

    FILE *f = fopen(path, "wb");
    free(path);
    if (!f) { err = errno; lines_free(&l); free(added[0]); free(added[1]); fail(err == ENOENT ? ERROR_PATH_NOT_FOUND : win32_error(err)); return 0; }
    const char *eol = l.crlf ? "\r\n" : "\n";
    for (long i = 0; i <= (long)l.n; i++) {
        if (i == insert_at)
            for (int k = 0; k < 2; k++) if (added[k]) fprintf(f, "%s%s", added[k], eol);
        if (i < (long)l.n && !(i >= drop_from && i < drop_to)) fprintf(f, "%s%s", l.v[i], eol);
    }
    int ok = fclose(f) == 0;
    err = errno;
    lines_free(&l);
    free(added[0]); free(added[1]);
    if (!ok) { fail(win32_error(err)); return 0; }
    return 1;
}

DWORD GetSystemWow64DirectoryA(char *lpBuffer, DWORD uSize)
{
    struct utsname u;
    if (uname(&u) != 0 || (!strstr(u.machine, "64") && strcmp(u.machine, "s390x") != 0)) {
        fail(ERROR_CALL_NOT_IMPLEMENTED);   /* a 32-bit system has no WOW64 */
        return 0;
    }
    char path[PATH_MAX];
    int n = snprintf(path, sizeof path, "%s/Windows/SysWOW64", state_root());
    int err = mkdir_p(path);
    if (err) { fail(win32_error(err)); return 0; }
    if (!lpBuffer || (DWORD)n + 1 > uSize) return (DWORD)n + 1;
    memcpy(lpBuffer, path, (size_t)n + 1);
    return (DWORD)n;
}

typedef struct {
    DWORD dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
    char szCSDVersion[128];
    uint16_t wServicePackMajor, wServicePackMinor, wSuiteMask;
    uint8_t wProductType, wReserved;
} OSVERSIONINFOEXA;

BOOL GetVersionExA(OSVERSIONINFOEXA *v)
{
    const DWORD base = offsetof(OSVERSIONINFOEXA, wServicePackMajor);   /* sizeof(OSVERSIONINFOA) = 148 */
    if (!v || (v->dwOSVersionInfoSize != base && v->dwOSVersionInfoSize != sizeof *v)) { fail(ERROR_INSUFFICIENT_BUFFER); return 0; }
    v->dwMajorVersion = 10;
    v->dwMinorVersion = 0;
    v->dwBuildNumber = 19045;
    v->dwPlatformId = 2;                  /* VER_PLATFORM_WIN32_NT */
    memset(v->szCSDVersion, 0, sizeof v->szCSDVersion);
    if (v->dwOSVersionInfoSize == sizeof *v) {
        v->wServicePackMajor = 0;
        v->wServicePackMinor = 0;
        v->wSuiteMask = 0x0100;           /* VER_SUITE_SINGLEUSERTS */
        v->wProductType = 1;              /* VER_NT_WORKSTATION */
        v->wReserved = 0;
    }
    return 1;
}

/* ====================================== advapi32 ====================================== */

static const char *hive_name(HANDLE h)
{
    uint64_t v = (uint64_t)(uintptr_t)h;
    uint32_t hi = (uint32_t)(v >> 32);
    if (hi != 0 && hi != 0xFFFFFFFFu) return NULL;
    switch ((uint32_t)v) {
    case 0x80000000u: return "HKEY_CLASSES_ROOT";
    case 0x80000001u: return "HKEY_CURRENT_USER";
    case 0x80000002u: return "HKEY_LOCAL_MACHINE";
    case 0x80000003u: return "HKEY_USERS";
    default: return NULL;
    }
}

/* One registry name as a file name: lower-cased (the registry ignores case), unsafe bytes as %XX. */
static void escape_name(const char *s, size_t n, char *out, size_t size)
{
    size_t o = 0;
    for (size_t i = 0; i < n && o + 4 < size; i++) {
        unsigned char c = (unsigned char)s[i];
        if (c >= 'A' && c <= 'Z') c += 'a' - 'A';
        if ((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == ' ' || c == '_' || c == '-' || (c == '.' && i > 0))
            out[o++] = (char)c;
        else
            o += (size_t)sprintf(out + o, "%%%02X", c);
    }
    out[o] = 0;
}

/* The folder of a key: the parent key's folder plus the sub key's parts. Returns 0 or a Win32 error. */
static int key_folder(HANDLE hKey, const char *subKey, DWORD sam, char *out, size_t size, DWORD *access)
{
    const char *hive = hive_name(hKey);
    int at_hklm = 0;
    if (hive) {
        snprintf(out, size, "%s/registry/%s", state_root(), hive);
        at_hklm = strcmp(hive, "HKEY_LOCAL_MACHINE") == 0;
        if (access) *access = KEY_ALL_ACCESS;
    } else {
        struct object o;
        if (!handle_get(hKey, 1u << K_KEY, &o)) return ERROR_INVALID_HANDLE;
        snprintf(out, size, "%s", o.path);
        if (access) *access = o.access;
        free(o.path);
    }
    const char *p = subKey ? subKey : "";
    for (int part = 0; *p; part++) {
        const char *e = strchr(p, '\\');
        size_t n = e ? (size_t)(e - p) : strlen(p);
        if (n) {
            char name[1024];
            size_t len = strlen(out);
            escape_name(p, n, name, sizeof name);
            if (len + strlen(name) + 2 >= size) return ERROR_INVALID_PARAMETER;
            snprintf(out + len, size - len, "/%s", name);
            /* The 32-bit view of HKLM\SOFTWARE is HKLM\SOFTWARE\WOW6432Node on 64-bit Windows. */
            if (at_hklm && part == 0 && (sam & KEY_WOW64_32KEY) && strcmp(name, "software") == 0) {
                const char *next = e ? e + 1 : "";
                if (strncasecmp(next, "wow6432node", 11) != 0 || (next[11] && next[11] != '\\'))
                    strncat(out, "/wow6432node", size - strlen(out) - 1);
            }
        }
        p += n + (e ? 1 : 0);
    }
    return 0;
}

static DWORD granted(DWORD sam)
{
    if (sam & 0x10000000u) sam |= KEY_ALL_ACCESS;   /* GENERIC_ALL */
    if (sam & 0x02000000u) sam |= KEY_ALL_ACCESS;   /* MAXIMUM_ALLOWED */
    if (sam & GENERIC_READ) sam |= KEY_READ;
    if (sam & GENERIC_WRITE) sam |= KEY_WRITE;
    return sam;
}

static int key_open(const char *folder, DWORD sam, HANDLE *phkResult)
{
    if (!is_dir(folder)) return ERROR_FILE_NOT_FOUND;
    DWORD a = granted(sam);
    if (((a & (KEY_SET_VALUE | KEY_CREATE_SUB_KEY)) && access(folder, W_OK) != 0) ||
        ((a & KEY_QUERY_VALUE) && access(folder, R_OK) != 0))
        return ERROR_ACCESS_DENIED;
    struct object o = { .kind = K_KEY, .fd = -1, .path = strdup(folder), .access = a };
    HANDLE h = o.path ? handle_new(o) : NULL;
    if (!h) { free(o.path); return ERROR_NOT_ENOUGH_MEMORY; }
    *phkResult = h;
    return 0;
}

int32_t RegOpenKeyExW(HANDLE hKey, const WCHAR *lpSubKey, DWORD ulOptions, DWORD samDesired, HANDLE *phkResult)
{
    (void)ulOptions;
    if (!phkResult) return ERROR_INVALID_PARAMETER;
    char *sub = lpSubKey ? to_utf8(lpSubKey, wlen(lpSubKey), NULL) : NULL, folder[PATH_MAX];
    int r = key_folder(hKey, sub, samDesired, folder, sizeof folder, NULL);
    free(sub);
    if (!r) r = key_open(folder, samDesired, phkResult);
    return r;
}

int32_t RegCreateKeyExA(HANDLE hKey, const char *lpSubKey, DWORD Reserved, const char *lpClass, DWORD dwOptions,
                        DWORD samDesired, void *lpSecurityAttributes, HANDLE *phkResult, DWORD *lpdwDisposition)
{
    (void)Reserved; (void)lpClass; (void)dwOptions; (void)lpSecurityAttributes;
    if (!phkResult) return ERROR_INVALID_PARAMETER;
    char folder[PATH_MAX];
    int r = key_folder(hKey, lpSubKey, samDesired, folder, sizeof folder, NULL);
    if (r) return r;
    int existed = is_dir(folder);
    int err = mkdir_p(folder);
    if (err) return win32_error(err);
    r = key_open(folder, samDesired, phkResult);
    if (!r && lpdwDisposition) *lpdwDisposition = existed ? REG_OPENED_EXISTING_KEY : REG_CREATED_NEW_KEY;
    return r;
}

int32_t RegCloseKey(HANDLE hKey)
{
    if (hive_name(hKey) || handle_free(hKey, 1u << K_KEY)) return ERROR_SUCCESS;
    return ERROR_INVALID_HANDLE;
}

static int is_string_type(DWORD t) { return t == REG_SZ || t == REG_EXPAND_SZ || t == REG_MULTI_SZ; }

/* The file of a value in a key's folder: "@" and the escaped name ("@" alone: the default value). */
static int value_file(HANDLE hKey, const char *name, DWORD need, char *out, size_t size)
{
    DWORD a;
    int r = key_folder(hKey, NULL, 0, out, size, &a);
    if (r) return r;
    if (!(a & need)) return ERROR_ACCESS_DENIED;
    if (!is_dir(out)) return ERROR_INVALID_HANDLE;   /* the key was deleted */
    char esc[1024];
    escape_name(name ? name : "", name ? strlen(name) : 0, esc, sizeof esc);
    size_t len = strlen(out);
    if (len + strlen(esc) + 3 >= size) return ERROR_INVALID_PARAMETER;
    snprintf(out + len, size - len, "/@%s", esc);
    return 0;
}

static int value_read(const char *file, DWORD *type, unsigned char **data, size_t *len)
{
    FILE *f = fopen(file, "rb");
    if (!f) return errno == ENOENT ? ERROR_FILE_NOT_FOUND : win32_error(errno);
    unsigned char t[4];
    unsigned char *buf = NULL;
    size_t n = 0, cap = 0, got;
    if (fread(t, 1, 4, f) != 4) { fclose(f); return ERROR_FILE_NOT_FOUND; }
    do {
        if (n == cap) { unsigned char *b = realloc(buf, cap = cap ? cap * 2 : 256); if (!b) { free(buf); fclose(f); return ERROR_NOT_ENOUGH_MEMORY; } buf = b; }
        got = fread(buf + n, 1, cap - n, f);
        n += got;
    } while (got);
    fclose(f);
    *type = (DWORD)t[0] | (DWORD)t[1] << 8 | (DWORD)t[2] << 16 | (DWORD)t[3] << 24;
    *data = buf;
    *len = n;
    return 0;
}

/* Writes type and data to a new file beside the value's and renames it over, so readers see all or nothing. */
static int value_write(const char *file, DWORD type, const void *data, size_t len)
{
    char tmp[PATH_MAX];
    snprintf(tmp, sizeof tmp, "%.*s/.tmp.%d.%lu", (int)(strrchr(file, '/') - file), file, (int)getpid(), (unsigned long)pthread_self());
    FILE *f = fopen(tmp, "wb");
    if (!f) return win32_error(errno);
    unsigned char t[4] = { (unsigned char)type, (unsigned char)(type >> 8), (unsigned char)(type >> 16), (unsigned char)(type >> 24) };
    int ok = fwrite(t, 1, 4, f) == 4 && (!len || fwrite(data, 1, len, f) == len);
    ok = (fclose(f) == 0) && ok;
    if (!ok || rename(tmp, file) != 0) { int e = errno; unlink(tmp); return win32_error(e); }
    return 0;
}

static int32_t query_value(HANDLE hKey, const char *name, DWORD *lpType, unsigned char *lpData, DWORD *lpcbData, int ansi)
{
    if (lpData && !lpcbData) return ERROR_INVALID_PARAMETER;
    char file[PATH_MAX];
    int r = value_file(hKey, name, KEY_QUERY_VALUE, file, sizeof file);
    DWORD type = 0;
    unsigned char *data = NULL;
    size_t len = 0;
    if (r || (r = value_read(file, &type, &data, &len))) return r;
    if (ansi && is_string_type(type)) {              /* the A form hands strings out in the caller's code page */
        char *s = to_utf8((const WCHAR *)data, len / 2, &len);
        free(data);
        if (!s) return ERROR_NOT_ENOUGH_MEMORY;
        data = (unsigned char *)s;
    }
    if (lpType) *lpType = type;
    if (lpData) {
        if (*lpcbData < len) r = ERROR_MORE_DATA;
        else {
            memcpy(lpData, data, len);
            if (ansi && is_string_type(type) && len < *lpcbData && (len == 0 || data[len - 1] != 0))
                lpData[len] = 0;                         /* a string stored without its NUL still ends */
        }
    }
    if (lpcbData) *lpcbData = (DWORD)len;
    free(data);
    return r;
}

/* lpReserved: both callers declare it as a number and pass 0. */
int32_t RegQueryValueExW(HANDLE hKey, const WCHAR *lpValueName, DWORD lpReserved, DWORD *lpType, unsigned char *lpData, DWORD *lpcbData)
{
    (void)lpReserved;
    char *name = lpValueName ? to_utf8(lpValueName, wlen(lpValueName), NULL) : NULL;
    int32_t r = query_value(hKey, name, lpType, lpData, lpcbData, 0);
    free(name);
    return r;
}

int32_t RegQueryValueExA(HANDLE hKey, const char *lpValueName, DWORD lpReserved, DWORD *lpType, unsigned char *lpData, DWORD *lpcbData)
{
    (void)lpReserved;
    return query_value(hKey, lpValueName, lpType, lpData, lpcbData, 1);
}

static int32_t set_value(HANDLE hKey, const char *name, DWORD Reserved, DWORD dwType, const unsigned char *lpData, DWORD cbData, int ansi)
{
    if (Reserved || (!lpData && cbData)) return ERROR_INVALID_PARAMETER;
    char file[PATH_MAX];
    int r = value_file(hKey, name, KEY_SET_VALUE, file, sizeof file);
    if (r) return r;
    if (ansi && is_string_type(dwType)) {             /* kept in UTF-16, as Windows keeps strings */
        size_t units;
        WCHAR *w = to_utf16((const char *)(lpData ? lpData : (const unsigned char *)""), cbData, &units);
        if (!w) return ERROR_NOT_ENOUGH_MEMORY;
        r = value_write(file, dwType, w, units * 2);
        free(w);
        return r;
    }
    return value_write(file, dwType, lpData, cbData);
}

int32_t RegSetValueExW(HANDLE hKey, const WCHAR *lpValueName, DWORD Reserved, DWORD dwType, const unsigned char *lpData, DWORD cbData)
{
    char *name = lpValueName ? to_utf8(lpValueName, wlen(lpValueName), NULL) : NULL;
    int32_t r = set_value(hKey, name, Reserved, dwType, lpData, cbData, 0);
    free(name);
    return r;
}

int32_t RegSetValueExA(HANDLE hKey, const char *lpValueName, DWORD Reserved, DWORD dwType, const unsigned char *lpData, DWORD cbData)
{
    return set_value(hKey, lpValueName, Reserved, dwType, lpData, cbData, 1);
}

/* ---------- MoveFileExW (uses the registry for its delayed form) ---------- */

#define MOVEFILE_REPLACE_EXISTING   0x1
#define MOVEFILE_COPY_ALLOWED       0x2
#define MOVEFILE_DELAY_UNTIL_REBOOT 0x4

#define PENDING ((const WCHAR *)u"PendingFileRenameOperations")

/* Appends "\??\<from>" and "" (delete) or "[!]\??\<to>" to PendingFileRenameOperations. */
static int pending_rename(const char *from, const char *to, DWORD flags)
{
    HANDLE key;
    DWORD type = REG_MULTI_SZ, size = 0;
    int r = RegCreateKeyExA((HANDLE)(uintptr_t)0x80000002u, "SYSTEM\\CurrentControlSet\\Control\\Session Manager",
                            0, NULL, 0, KEY_QUERY_VALUE | KEY_SET_VALUE, NULL, &key, NULL);
    if (r) return r;
    r = RegQueryValueExW(key, PENDING, 0, &type, NULL, &size);
    size_t old_units = r == 0 && type == REG_MULTI_SZ ? size / 2 : 0;
    char *entry;
    int n = asprintf(&entry, "\\??\\%s%c%s%s%s%c", from, 0, to && *to && (flags & MOVEFILE_REPLACE_EXISTING) ? "!" : "",
                     to && *to ? "\\??\\" : "", to && *to ? to : "", 0);
    if (n < 0) { RegCloseKey(key); return ERROR_NOT_ENOUGH_MEMORY; }
    size_t add_units;
    WCHAR *add = to_utf16(entry, (size_t)n, &add_units);
    free(entry);
    WCHAR *all = malloc((old_units + add_units + 1) * 2);
    if (!add || !all) { free(add); free(all); RegCloseKey(key); return ERROR_NOT_ENOUGH_MEMORY; }
    DWORD got = (DWORD)(old_units * 2);
    if (old_units && RegQueryValueExW(key, PENDING, 0, &type, (unsigned char *)all, &got) != 0)
        old_units = 0;
    if (old_units && all[old_units - 1] == 0 && old_units >= 2 && all[old_units - 2] == 0) old_units--;   /* the list's last NUL */
    memcpy(all + old_units, add, add_units * 2);
    all[old_units + add_units] = 0;
    r = RegSetValueExW(key, PENDING, 0, REG_MULTI_SZ, (unsigned char *)all, (DWORD)((old_units + add_units + 1) * 2));
    free(add); free(all);
    RegCloseKey(key);
    return r;
}

static int copy_file(const char *from, const char *to)
{
    int in = open(from, O_RDONLY | O_CLOEXEC), out = -1, err = 0;
    struct stat st;
    if (in < 0 || fstat(in, &st) != 0) err = errno;
    else if (!S_ISREG(st.st_mode)) err = EXDEV;
    else if ((out = open(to, O_WRONLY | O_CREAT | O_TRUNC | O_CLOEXEC, st.st_mode & 07777)) < 0) err = errno;
    else {
        char buf[65536];
        ssize_t n;
        while ((n = read(in, buf, sizeof buf)) > 0)
            if (write(out, buf, (size_t)n) != n) { err = errno ? errno : ENOSPC; break; }
        if (n < 0) err = errno;
    }
    if (in >= 0) close(in);
    if (out >= 0 && close(out) != 0 && !err) err = errno;
    if (!err && unlink(from) != 0) err = errno;
    return err;
}

BOOL MoveFileExW(const WCHAR *lpExistingFileName, const WCHAR *lpNewFileName, DWORD dwFlags)
{
    if (!lpExistingFileName) { fail(ERROR_INVALID_PARAMETER); return 0; }
    char *from = to_utf8(lpExistingFileName, wlen(lpExistingFileName), NULL);
    char *to = lpNewFileName ? to_utf8(lpNewFileName, wlen(lpNewFileName), NULL) : NULL;
    int r = 0;
    if (dwFlags & MOVEFILE_DELAY_UNTIL_REBOOT) {
        r = pending_rename(from, to, dwFlags);   /* carried out at the next restart, not now */
    } else if (!to || !*to) {
        r = ERROR_INVALID_PARAMETER;
    } else if (!(dwFlags & MOVEFILE_REPLACE_EXISTING) && access(to, F_OK) == 0) {
        r = ERROR_ALREADY_EXISTS;
    } else if (rename(from, to) != 0) {
        int e = errno;
        if (e == EXDEV && (dwFlags & MOVEFILE_COPY_ALLOWED)) e = copy_file(from, to);
        r = e ? win32_error(e) : 0;
    }
    free(from); free(to);
    if (r) { fail(r); return 0; }
    return 1;
}

/* ====================================== user32 ====================================== */

static HANDLE own_window;
static pthread_once_t own_window_once = PTHREAD_ONCE_INIT;

static void make_own_window(void)
{
    struct object o = { .kind = K_WINDOW, .fd = -1, .pid = getpid() };
    own_window = handle_new(o);
}

void *GetForegroundWindow(void)
{
    pthread_once(&own_window_once, make_own_window);
    return own_window;
}

DWORD GetWindowThreadProcessId(void *hWnd, DWORD *lpdwProcessId)
{
    struct object o;
    if (!handle_get(hWnd, 1u << K_WINDOW, &o)) {
        if (lpdwProcessId) *lpdwProcessId = 0;
        fail(ERROR_INVALID_WINDOW_HANDLE);
        return 0;
    }
    if (lpdwProcessId) *lpdwProcessId = (DWORD)o.pid;
    return (DWORD)o.pid;                   /* the main thread's id is the process id */
}

void *GetKeyboardLayout(DWORD idThread)
{
    (void)idThread;
    return (void *)(uintptr_t)0x04090409u;
}

int32_t SendMessageA(void *hWnd, int32_t Msg, int32_t wParam, int32_t lParam)
{
    (void)hWnd; (void)Msg; (void)wParam; (void)lParam;
    fail(ERROR_INVALID_WINDOW_HANDLE);
    return 0;
}

/* ====================================== shell32 ====================================== */

/* hToken: the caller declares it as an int; -1 is the default user. */
int32_t SHGetFolderPathA(void *hwndOwner, int32_t nFolder, int32_t hToken, int32_t dwFlags, char *pszPath)
{
    (void)hwndOwner; (void)dwFlags;
    if ((nFolder & 0xFF) != CSIDL_LOCAL_APPDATA || !pszPath) return E_INVALIDARG;
    const char *user = "Default";
    if (hToken != -1) {
        struct passwd *pw = getpwuid(geteuid());
        user = pw ? pw->pw_name : "Default";
    }
    char path[PATH_MAX];
    int n = snprintf(path, sizeof path, "%s/Users/%s/AppData/Local", state_root(), user);
    if (n >= MAX_PATH) return E_FAIL;
    if (mkdir_p(path)) return E_FAIL;      /* a user profile has this folder from its start */
    memcpy(pszPath, path, (size_t)n + 1);
    return S_OK;
}
