/*
 * Stand-in for the maker's garlanix_installer_shared.dll, for running the tests on Linux. It
 * does the library's work on plain folders, named by three settings (environment variables):
 *   GARLANIX_INSTALL_DIR   the installed build; its file "version" is the installed version
 *   GARLANIX_UPDATE_DIR    the new build: where download_updates puts it, what update installs
 *   GARLANIX_UPDATE_SOURCE stands in for the update server: a new build and its summary, the
 *                          file "version"
 * Only the files at the top of each folder are handled. Status and state numbers are those of
 * DLL_STATE, Pipeline.State, Pipeline.ResultCode and Pipeline.ProgressType.
 */
#include <dirent.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef void (*status_callback)(int status);
typedef void (*native_callback)(int state, int error_code, int progress_type, float progress, float rate,
                                float current_download, float expected_download, unsigned int retry_countdown);

enum { NO_UPDATES = 2, CHECKING_FOR_UPDATES = 3, UPDATE_AVAILABLE = 4, UPDATE_DOWNLOADING = 5,
       UPDATE_READY = 7, UPDATER_ERROR = 11 };
enum { SUCCESS = 200, WRITE_ERROR = 5, NOT_FOUND = 8, EMPTY_UPDATE_SUMMARY = 600 };
enum { DOWNLOAD = 0 };

static status_callback status_cb;
static native_callback native_cb;
static float progress;

static const char *setting(const char *name)
{
    const char *value = getenv(name);
    return value != NULL ? value : "";
}

static void report_status(int status, float step_progress)
{
    progress = step_progress;
    if (status_cb != NULL)
        status_cb(status);
}

static void report_state(int state, int code, float done, float expected)
{
    if (native_cb != NULL)
        native_cb(state, code, DOWNLOAD, expected > 0 ? done / expected : 1, 0, done, expected, 0);
}

/* Fills names with the regular files at the top of dir; returns their count, or -1. */
static int list_files(const char *dir, char names[][NAME_MAX + 1], int max)
{
    DIR *d = opendir(dir);
    struct dirent *entry;
    struct stat st;
    char path[PATH_MAX];
    int count = 0;

    if (d == NULL)
        return -1;
    while ((entry = readdir(d)) != NULL && count < max) {
        snprintf(path, sizeof path, "%s/%s", dir, entry->d_name);
        if (stat(path, &st) == 0 && S_ISREG(st.st_mode))
            strcpy(names[count++], entry->d_name);
    }
    closedir(d);
    return count;
}

/* Copies from/name to to/name, adding the bytes copied to *copied; returns 0, or -1. */
static int copy_file(const char *from, const char *to, const char *name, long *copied)
{
    char path[PATH_MAX], buffer[65536];
    FILE *in, *out;
    size_t n;
    int result = 0;

    snprintf(path, sizeof path, "%s/%s", from, name);
    if ((in = fopen(path, "rb")) == NULL)
        return -1;
    snprintf(path, sizeof path, "%s/%s", to, name);
    if ((out = fopen(path, "wb")) == NULL) {
        fclose(in);
        return -1;
    }
    while ((n = fread(buffer, 1, sizeof buffer, in)) > 0) {
        if (fwrite(buffer, 1, n, out) != n) {
            result = -1;
            break;
        }
        *copied += (long)n;
    }
    if (ferror(in) || fclose(out) != 0)
        result = -1;
    fclose(in);
    return result;
}

/* Reads dir/version without its trailing white space; returns its length, or -1. */
static int read_version(const char *dir, char *version, size_t size)
{
    char path[PATH_MAX];
    FILE *f;
    size_t n;

    snprintf(path, sizeof path, "%s/version", dir);
    if ((f = fopen(path, "rb")) == NULL)
        return -1;
    n = fread(version, 1, size - 1, f);
    fclose(f);
    while (n > 0 && strchr(" \t\r\n", version[n - 1]) != NULL)
        n--;
    version[n] = '\0';
    return (int)n;
}

#define MAX_FILES 256
static char names[MAX_FILES][NAME_MAX + 1];

void set_status_callback(status_callback callback)
{
    status_cb = callback;
}

float get_progress(void)
{
    return progress;
}

/* Returns a Win32 BOOL, as the program's delegates expect. */
int uninstall(void)
{
    const char *dir = setting("GARLANIX_INSTALL_DIR");
    char path[PATH_MAX];
    int count, i;

    report_status(5, 1);
    count = list_files(dir, names, MAX_FILES);
    report_status(2, 0);
    for (i = 0; i < count; i++) {
        snprintf(path, sizeof path, "%s/%s", dir, names[i]);
        if (unlink(path) != 0) {
            report_status(-3, 1);
            return 0;
        }
        report_status(2, (float)(i + 1) / count);
    }
    return 1;
}

int update(void)
{
    const char *from = setting("GARLANIX_UPDATE_DIR"), *to = setting("GARLANIX_INSTALL_DIR");
    long copied = 0;
    int count, i;

    report_status(6, 0);
    if ((count = list_files(from, names, MAX_FILES)) < 0) {
        report_status(-7, 1);
        return 0;
    }
    report_status(6, 1);
    mkdir(to, 0755);
    report_status(7, 0);
    for (i = 0; i < count; i++) {
        if (copy_file(from, to, names[i], &copied) != 0) {
            report_status(-6, 1);
            return 0;
        }
        report_status(7, (float)(i + 1) / count);
    }
    report_status(0, 1);
    return 1;
}

void create(void)
{
    status_cb = NULL;
    native_cb = NULL;
    progress = 0;
}

void destroy(void)
{
    create();
}

void set_native_callback(native_callback callback)
{
    native_cb = callback;
}

void check_for_updates(void)
{
    char available[256], installed[256];
    int length;

    report_state(CHECKING_FOR_UPDATES, SUCCESS, 0, 0);
    length = read_version(setting("GARLANIX_UPDATE_SOURCE"), available, sizeof available);
    if (length < 0)
        report_state(UPDATER_ERROR, NOT_FOUND, 0, 0);
    else if (length == 0)
        report_state(UPDATER_ERROR, EMPTY_UPDATE_SUMMARY, 0, 0);
    else if (read_version(setting("GARLANIX_INSTALL_DIR"), installed, sizeof installed) >= 0
             && strcmp(available, installed) == 0)
        report_state(NO_UPDATES, SUCCESS, 0, 0);
    else
        report_state(UPDATE_AVAILABLE, SUCCESS, 0, 0);
}

void download_updates(void)
{
    const char *from = setting("GARLANIX_UPDATE_SOURCE"), *to = setting("GARLANIX_UPDATE_DIR");
    char path[PATH_MAX];
    struct stat st;
    long expected = 0, copied = 0;
    int count, i;

    if ((count = list_files(from, names, MAX_FILES)) < 0) {
        report_state(UPDATER_ERROR, NOT_FOUND, 0, 0);
        return;
    }
    for (i = 0; i < count; i++) {
        snprintf(path, sizeof path, "%s/%s", from, names[i]);
        if (stat(path, &st) == 0)
            expected += (long)st.st_size;
    }
    mkdir(to, 0755);
    report_state(UPDATE_DOWNLOADING, SUCCESS, 0, (float)expected);
    for (i = 0; i < count; i++) {
        if (copy_file(from, to, names[i], &copied) != 0) {
            report_state(UPDATER_ERROR, WRITE_ERROR, (float)copied, (float)expected);
            return;
        }
        report_state(UPDATE_DOWNLOADING, SUCCESS, (float)copied, (float)expected);
    }
    report_state(UPDATE_READY, SUCCESS, (float)copied, (float)expected);
}
