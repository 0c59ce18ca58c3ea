/*
 * Stand-in for an iOS device and its native access library (iOSDevice.dll), built as
 * libiOSDevice.so. A device is one plist file, <udid>.plist, in the folder named by the setting
 * IOS_DEVICE_DIR (default: the working directory). Its top-level keys:
 *   Lockdown        the root lockdown domain (UniqueDeviceID, ProductType, ...)
 *   Domains         other lockdown domains by name (com.apple.mobile.battery, ...)
 *   IORegistry      diagnostics IORegistry entries by class (AppleMesa, IOPMPowerSource, ...)
 *   MobileGestalt   diagnostics MobileGestalt values
 *   Services        names of the services that can be started
 *   Apps            installed apps by bundle id
 *   PairResult      the lockdown error code pairing gives (0 = trusted, and the host's pair record is
 *                   written); ValidatePairResult likewise
 * Only the entry points the C# library calls are here; plist work hands on to libplist.
 */
#include <dirent.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/stat.h>
#include <plist/plist.h>
#include <zip.h>

enum { IDEVICE_E_SUCCESS = 0, IDEVICE_E_INVALID_ARG = -1, IDEVICE_E_NO_DEVICE = -3 };
enum { PLS_E_SUCCESS = 0, PLS_E_INVALID_ARG = -1, PLS_E_RECEIVE_TIMEOUT = -5 };
enum { INSTPROXY_E_SUCCESS = 0, INSTPROXY_E_INVALID_ARG = -1, INSTPROXY_E_OP_FAILED = -5 };
enum { EVENT_ADD = 1, EVENT_REMOVE = 2, EVENT_PAIRED = 3 };
enum { MODE_UNKNOWN = -1, MODE_NORMAL = 4 };

/* Layout of Helper/idevice.cs's idevice_t. */
typedef struct { char *udid; int conn_type; void *conn_data; int version; } idevice;
typedef struct { int type; char *udid; int conn_type; } idevice_event_t;
typedef void (*event_cb_t)(const idevice_event_t *event, void *user_data);

/* A started service: diagnostics replies wait in a queue until received. */
typedef struct { char *udid; char *name; plist_t replies[16]; int head, count; } service;
typedef struct { char *udid; } instproxy;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static char *device_path(const char *udid)
{
    const char *dir = getenv("IOS_DEVICE_DIR");
    char *path = malloc(4096);
    snprintf(path, 4096, "%s/%s.plist", dir && *dir ? dir : ".", udid);
    return path;
}

static plist_t load_device(const char *udid)
{
    char *path = device_path(udid);
    FILE *f = fopen(path, "rb");
    free(path);
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *data = malloc(size > 0 ? size : 1);
    size_t got = fread(data, 1, size, f);
    fclose(f);
    plist_t plist = NULL;
    plist_from_memory(data, (uint32_t)got, &plist);
    free(data);
    return plist;
}

/* Written to a temporary file and renamed, so a device never looks unplugged meanwhile. */
static int save_plist(const char *path, plist_t plist)
{
    char *xml = NULL, tmp[4200];
    uint32_t length = 0;
    plist_to_xml(plist, &xml, &length);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *f = fopen(tmp, "wb");
    int ok = f && fwrite(xml, 1, length, f) == length;
    if (f)
        fclose(f);
    ok = ok && rename(tmp, path) == 0;
    free(xml);
    return ok;
}

static int save_device(const char *udid, plist_t device)
{
    char *path = device_path(udid);
    int ok = save_plist(path, device);
    free(path);
    return ok;
}

/* A copy of one top-level section of the device file, or NULL. */
static plist_t device_section(const char *udid, const char *section, const char *name)
{
    plist_t device = load_device(udid), result = NULL;
    plist_t node = device ? plist_dict_get_item(device, section) : NULL;
    if (node && name)
        node = plist_get_node_type(node) == PLIST_DICT ? plist_dict_get_item(node, name) : NULL;
    if (node)
        result = plist_copy(node);
    plist_free(device);
    return result;
}

static int device_int(const char *udid, const char *key, int fallback)
{
    plist_t node = device_section(udid, key, NULL);
    uint64_t value = (uint64_t)(int64_t)fallback;
    if (node && plist_get_node_type(node) == PLIST_UINT)
        plist_get_uint_val(node, &value);
    plist_free(node);
    return (int)(int64_t)value;
}

/* ---- listening: ADD / REMOVE as device files appear and disappear, PAIRED after a pairing ---- */

static event_cb_t listener;
static void *listener_data;
static pthread_t listen_thread;
static int listening;
static char *known[256], *paired[256];
static int known_count, paired_count;

static void emit(int type, char *udid)
{
    idevice_event_t event = { type, udid, 1 };
    listener(&event, listener_data);
}

static int present(char **list, int count, const char *udid)
{
    for (int i = 0; i < count; i++)
        if (strcmp(list[i], udid) == 0)
            return i;
    return -1;
}

static void poll_devices(void)
{
    const char *dir = getenv("IOS_DEVICE_DIR");
    char *seen[256];
    int seen_count = 0;
    DIR *d = opendir(dir && *dir ? dir : ".");
    struct dirent *entry;
    while (d && (entry = readdir(d)) && seen_count < 256) {
        size_t n = strlen(entry->d_name);
        if (n > 6 && strcmp(entry->d_name + n - 6, ".plist") == 0)
            seen[seen_count++] = strndup(entry->d_name, n - 6);
    }
    if (d)
        closedir(d);
    for (int i = 0; i < seen_count; i++)
        if (present(known, known_count, seen[i]) < 0 && known_count < 256) {
            known[known_count++] = strdup(seen[i]);
            emit(EVENT_ADD, seen[i]);
        }
    for (int i = 0; i < known_count; i++)
        if (present(seen, seen_count, known[i]) < 0) {
            emit(EVENT_REMOVE, known[i]);
            free(known[i]);
            known[i--] = known[--known_count];
        }
    for (int i = 0; i < seen_count; i++)
        free(seen[i]);
    pthread_mutex_lock(&lock);
    int count = paired_count;
    char *ready[256];
    memcpy(ready, paired, sizeof(char *) * count);
    paired_count = 0;
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < count; i++) {
        emit(EVENT_PAIRED, ready[i]);
        free(ready[i]);
    }
}

static void *listen_loop(void *unused)
{
    (void)unused;
    while (listening) {
        poll_devices();
        usleep(200 * 1000);
    }
    return NULL;
}

int GetDevicesList(void)
{
    return IDEVICE_E_SUCCESS;
}

int StartListen(event_cb_t callback, void *user_data)
{
    if (!callback)
        return IDEVICE_E_INVALID_ARG;
    if (listening)
        return IDEVICE_E_SUCCESS;
    listener = callback;
    listener_data = user_data;
    listening = 1;
    pthread_create(&listen_thread, NULL, listen_loop, NULL);
    return IDEVICE_E_SUCCESS;
}

int StopListen(void)
{
    if (listening) {
        listening = 0;
        pthread_join(listen_thread, NULL);
        while (known_count > 0)
            free(known[--known_count]);
    }
    return IDEVICE_E_SUCCESS;
}

/* ---- devices and lockdown ---- */

uint64_t AMDeviceGetECID(const char *udid)
{
    plist_t node = device_section(udid, "Lockdown", "UniqueChipID");
    uint64_t ecid = 0;
    if (node && plist_get_node_type(node) == PLIST_UINT)
        plist_get_uint_val(node, &ecid);
    plist_free(node);
    return ecid;
}

int AMDeviceGetDeviceMode(const char *udid)
{
    plist_t device = load_device(udid);
    plist_free(device);
    return device ? MODE_NORMAL : MODE_UNKNOWN;
}

int CreateiDevice(const char *udid, idevice **device)
{
    plist_t file = udid ? load_device(udid) : NULL;
    if (!file)
        return IDEVICE_E_NO_DEVICE;
    plist_free(file);
    *device = calloc(1, sizeof(idevice));
    (*device)->udid = strdup(udid);
    (*device)->conn_type = 1;
    return IDEVICE_E_SUCCESS;
}

/* The root lockdown domain. */
int AMDCopyDeviceValue(idevice *device, plist_t *plist)
{
    *plist = device ? device_section(device->udid, "Lockdown", NULL) : NULL;
    return *plist != NULL;
}

/* A lockdown domain's dictionary ("" is the root); FALSE when the device has no such domain. */
int AMDCopyDeviceDomainValue(idevice *device, const char *domain, plist_t *plist)
{
    if (!domain || !*domain)
        return AMDCopyDeviceValue(device, plist);
    *plist = device ? device_section(device->udid, "Domains", domain) : NULL;
    return *plist != NULL;
}

int AMDConnected(idevice *device, uint16_t port, void **connection)
{
    plist_t file = device ? load_device(device->udid) : NULL;
    plist_free(file);
    *connection = file && port == 62078 ? device : NULL;
    return *connection ? IDEVICE_E_SUCCESS : IDEVICE_E_NO_DEVICE;
}

/* The host's pair record, written where the host service keeps it on an accepted pairing:
 * CommonApplicationData (Mono on Linux: /usr/share) + Apple/Lockdown/<udid>.plist. */
static void write_pair_record(const char *udid)
{
    char path[4096];
    plist_t record = plist_new_dict();
    plist_dict_set_item(record, "UDID", plist_new_string(udid));
    mkdir("/usr/share/Apple", 0755);
    mkdir("/usr/share/Apple/Lockdown", 0755);
    snprintf(path, sizeof path, "/usr/share/Apple/Lockdown/%s.plist", udid);
    save_plist(path, record);
    plist_free(record);
}

int AMDPair(idevice *device)
{
    int result = device_int(device->udid, "PairResult", 0);
    if (result == 0) {
        write_pair_record(device->udid);
        pthread_mutex_lock(&lock);
        if (paired_count < 256)
            paired[paired_count++] = strdup(device->udid);
        pthread_mutex_unlock(&lock);
    }
    return result;
}

int AMDValidatePair(idevice *device)
{
    return device_int(device->udid, "ValidatePairResult", device_int(device->udid, "PairResult", 0));
}

/* ---- services ---- */

int StartServiceEx(idevice *device, const char *name, service **client)
{
    plist_t services = device && name ? device_section(device->udid, "Services", NULL) : NULL;
    *client = NULL;
    for (uint32_t i = 0; services && i < plist_array_get_size(services); i++) {
        char *listed = NULL;
        plist_get_string_val(plist_array_get_item(services, i), &listed);
        if (listed && strcmp(listed, name) == 0) {
            *client = calloc(1, sizeof(service));
            (*client)->udid = strdup(device->udid);
            (*client)->name = strdup(name);
        }
        free(listed);
    }
    plist_free(services);
    return *client ? IDEVICE_E_SUCCESS : IDEVICE_E_INVALID_ARG;
}

int StopService(service *client)
{
    if (!client)
        return IDEVICE_E_INVALID_ARG;
    while (client->count > 0) {
        plist_free(client->replies[client->head]);
        client->head = (client->head + 1) % 16;
        client->count--;
    }
    free(client->udid);
    free(client->name);
    free(client);
    return IDEVICE_E_SUCCESS;
}

static char *string_item(plist_t dict, const char *key)
{
    plist_t node = dict ? plist_dict_get_item(dict, key) : NULL;
    char *value = NULL;
    if (node && plist_get_node_type(node) == PLIST_STRING)
        plist_get_string_val(node, &value);
    return value;
}

/* The diagnostics relay's answer to one request, from the device file. */
static plist_t diagnostics_reply(const char *udid, plist_t request)
{
    char *kind = string_item(request, "Request");
    plist_t reply = plist_new_dict(), diagnostics = NULL;
    if (kind && strcmp(kind, "IORegistry") == 0) {
        char *entry = string_item(request, "EntryClass");
        plist_t found = entry ? device_section(udid, "IORegistry", entry) : NULL;
        if (found) {
            diagnostics = plist_new_dict();
            plist_dict_set_item(diagnostics, "IORegistry", found);
        }
        free(entry);
    } else if (kind && strcmp(kind, "MobileGestalt") == 0) {
        plist_t keys = plist_dict_get_item(request, "MobileGestaltKeys");
        plist_t values = device_section(udid, "MobileGestalt", NULL), asked = plist_new_dict();
        for (uint32_t i = 0; keys && i < plist_array_get_size(keys); i++) {
            char *key = NULL;
            plist_get_string_val(plist_array_get_item(keys, i), &key);
            plist_t value = key && values ? plist_dict_get_item(values, key) : NULL;
            if (value)
                plist_dict_set_item(asked, key, plist_copy(value));
            free(key);
        }
        plist_free(values);
        diagnostics = plist_new_dict();
        plist_dict_set_item(diagnostics, "MobileGestalt", asked);
    }
    plist_dict_set_item(reply, "Status", plist_new_string(diagnostics ? "Success" : "Failure"));
    if (diagnostics)
        plist_dict_set_item(reply, "Diagnostics", diagnostics);
    free(kind);
    return reply;
}

static int send_plist(service *client, plist_t plist)
{
    if (!client || !plist || strcmp(client->name, "com.apple.mobile.diagnostics_relay") != 0 || client->count == 16)
        return PLS_E_INVALID_ARG;
    client->replies[(client->head + client->count++) % 16] = diagnostics_reply(client->udid, plist);
    return PLS_E_SUCCESS;
}

int SendXmlPlistByPropertyService(service *client, plist_t plist)
{
    return send_plist(client, plist);
}

int SendBinaryPlistByPropertyService(service *client, plist_t plist)
{
    return send_plist(client, plist);
}

int ReceiveByPropertyService(service *client, plist_t *plist)
{
    *plist = NULL;
    if (!client || client->count == 0)
        return PLS_E_RECEIVE_TIMEOUT;
    *plist = client->replies[client->head];
    client->head = (client->head + 1) % 16;
    client->count--;
    return PLS_E_SUCCESS;
}

/* ---- installation proxy ---- */

int MobileInstallProxyServiceStart(idevice *device, instproxy **handle)
{
    plist_t file = device ? load_device(device->udid) : NULL;
    *handle = NULL;
    if (!file)
        return INSTPROXY_E_INVALID_ARG;
    plist_free(file);
    *handle = calloc(1, sizeof(instproxy));
    (*handle)->udid = strdup(device->udid);
    return INSTPROXY_E_SUCCESS;
}

int MobileInstallProxyServiceStop(instproxy *handle)
{
    if (!handle)
        return INSTPROXY_E_INVALID_ARG;
    free(handle->udid);
    free(handle);
    return INSTPROXY_E_SUCCESS;
}

/* {LookupResult: {id: info}} for the ids (NULL-terminated) the device has. */
int MobileInstallProxyServiceLookup(instproxy *handle, const char **ids, plist_t *result)
{
    if (!handle || !ids)
        return INSTPROXY_E_INVALID_ARG;
    plist_t apps = device_section(handle->udid, "Apps", NULL), found = plist_new_dict();
    for (int i = 0; ids[i]; i++) {
        plist_t app = apps ? plist_dict_get_item(apps, ids[i]) : NULL;
        if (app)
            plist_dict_set_item(found, ids[i], plist_copy(app));
    }
    plist_free(apps);
    *result = plist_new_dict();
    plist_dict_set_item(*result, "LookupResult", found);
    return INSTPROXY_E_SUCCESS;
}

/* The Info.plist of the .ipa's Payload/<name>.app, or NULL. */
static plist_t ipa_info(const char *ipa)
{
    zip_t *archive = zip_open(ipa, ZIP_RDONLY, NULL);
    plist_t info = NULL;
    for (zip_int64_t i = 0; archive && !info && i < zip_get_num_entries(archive, 0); i++) {
        const char *name = zip_get_name(archive, i, 0);
        const char *app = name && strncmp(name, "Payload/", 8) == 0 ? strstr(name + 8, ".app/Info.plist") : NULL;
        zip_stat_t st;
        if (!app || strchr(name + 8, '/') != app + 4 || zip_stat_index(archive, i, 0, &st) != 0)
            continue;
        zip_file_t *file = zip_fopen_index(archive, i, 0);
        char *data = malloc(st.size + 1);
        zip_int64_t got = file ? zip_fread(file, data, st.size) : -1;
        if (got > 0)
            plist_from_memory(data, (uint32_t)got, &info);
        free(data);
        if (file)
            zip_fclose(file);
    }
    if (archive)
        zip_close(archive);
    return info;
}

/* Adds the app named by the .ipa's CFBundleIdentifier to the device. */
int MobileInstallProxyServiceInstall(instproxy *handle, const char *ipa, plist_t *result)
{
    *result = NULL;
    plist_t info = handle && ipa ? ipa_info(ipa) : NULL;
    char *id = string_item(info, "CFBundleIdentifier");
    plist_t device = id ? load_device(handle->udid) : NULL;
    int status = INSTPROXY_E_OP_FAILED;
    if (device) {
        plist_t apps = plist_dict_get_item(device, "Apps");
        if (!apps) {
            apps = plist_new_dict();
            plist_dict_set_item(device, "Apps", apps);
        }
        plist_dict_set_item(apps, id, plist_copy(info));
        if (save_device(handle->udid, device))
            status = INSTPROXY_E_SUCCESS;
    }
    plist_free(device);
    plist_free(info);
    free(id);
    return status;
}

int MobileInstallProxyServiceUnInstall(instproxy *handle, const char *id, plist_t *result)
{
    *result = NULL;
    plist_t device = handle && id ? load_device(handle->udid) : NULL;
    plist_t apps = device ? plist_dict_get_item(device, "Apps") : NULL;
    int status = INSTPROXY_E_OP_FAILED;
    if (apps && plist_dict_get_item(apps, id)) {
        plist_dict_remove_item(apps, id);
        if (save_device(handle->udid, device))
            status = INSTPROXY_E_SUCCESS;
    }
    plist_free(device);
    return status;
}

/* ---- plist conversion ---- */

void PListFromData(const char *data, uint32_t length, plist_t *plist)
{
    *plist = NULL;
    plist_from_memory(data, length, plist);
}

void PListToXML(plist_t plist, char **xml, uint32_t *length)
{
    plist_to_xml(plist, xml, length);
}

void PlistRelease(plist_t plist)
{
    plist_free(plist);
}
