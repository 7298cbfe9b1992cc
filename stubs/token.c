/*
 * Stand-in for the token's PKCS#11 library, which the C# code imports as "akisp11" (Mono binds
 * it here through Program.exe.config). Its ABI is the one the C# declarations use: 32-bit
 * CK_ULONG, CK_ATTRIBUTE packed to 1 byte (type at 0, pValue at 4, ulValueLen at 12; 16 bytes)
 * and CK_TOKEN_INFO with 4-byte counters (serial at 80, flags at 96, counters from 100).
 *
 * The token lives in the folder that STUB_TOKEN_DIR names; no folder means no token in the slot.
 *   pin      the user PIN
 *   tries    PIN tries left, kept by this library (no file: all of MAX_TRIES)
 *   serial   the serial number (up to 16 characters)
 *   expired  present while the PIN has expired: a right PIN logs in with CKR_PIN_EXPIRED, and
 *            C_SetPIN removes it
 *   *.der    certificate objects (class, certificate type, value, label = file name less .der);
 *            their sizes are the token's used memory
 */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint32_t CK_ULONG;
typedef CK_ULONG CK_RV;

#pragma pack(push, 1)
typedef struct { CK_ULONG type; void *pValue; CK_ULONG ulValueLen; } CK_ATTRIBUTE;
#pragma pack(pop)

#define CKR_OK 0x000
#define CKR_SLOT_ID_INVALID 0x003
#define CKR_ARGUMENTS_BAD 0x007
#define CKR_ATTRIBUTE_TYPE_INVALID 0x012
#define CKR_OBJECT_HANDLE_INVALID 0x082
#define CKR_OPERATION_ACTIVE 0x090
#define CKR_OPERATION_NOT_INITIALIZED 0x091
#define CKR_PIN_INCORRECT 0x0A0
#define CKR_PIN_LEN_RANGE 0x0A2
#define CKR_PIN_EXPIRED 0x0A3
#define CKR_PIN_LOCKED 0x0A4
#define CKR_SESSION_COUNT 0x0B1
#define CKR_SESSION_HANDLE_INVALID 0x0B3
#define CKR_SESSION_PARALLEL_NOT_SUPPORTED 0x0B4
#define CKR_SESSION_READ_ONLY 0x0B5
#define CKR_TOKEN_NOT_PRESENT 0x0E0
#define CKR_USER_ALREADY_LOGGED_IN 0x100
#define CKR_USER_NOT_LOGGED_IN 0x101
#define CKR_USER_TYPE_INVALID 0x103
#define CKR_BUFFER_TOO_SMALL 0x150
#define CKR_CRYPTOKI_NOT_INITIALIZED 0x190
#define CKR_CRYPTOKI_ALREADY_INITIALIZED 0x191

#define CKF_RW_SESSION 2
#define CKF_SERIAL_SESSION 4
#define CKU_USER 1
#define CKA_CLASS 0x00
#define CKA_LABEL 0x03
#define CKA_VALUE 0x11
#define CKA_CERTIFICATE_TYPE 0x80
#define CKO_CERTIFICATE 1
#define CKC_X_509 0
#define UNAVAILABLE 0xFFFFFFFFu

#define MAX_TRIES 3
#define MIN_PIN 4
#define MAX_PIN 16
#define TOTAL_MEMORY 65536
#define MAX_SESSIONS 16
#define MAX_OBJECTS 64

typedef struct { int open, rw, finding, next, count; CK_ULONG found[MAX_OBJECTS]; } session_t;

static int initialized, logged_in;
static session_t sessions[MAX_SESSIONS];
static char names[MAX_OBJECTS][256];
static int object_count;

/* The token's folder, or NULL when no token is inserted. */
static const char *token_dir(void)
{
    const char *dir = getenv("STUB_TOKEN_DIR");
    DIR *d = dir && *dir ? opendir(dir) : NULL;
    if (!d) return NULL;
    closedir(d);
    return dir;
}

/* Reads a whole file of the token; the caller frees it. */
static unsigned char *read_file(const char *name, long *size)
{
    const char *dir = token_dir();
    char path[4096];
    if (!dir) return NULL;
    snprintf(path, sizeof path, "%s/%s", dir, name);
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    *size = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *data = malloc(*size + 1);
    if (fread(data, 1, *size, f) != (size_t)*size) *size = 0;
    data[*size] = 0;
    fclose(f);
    return data;
}

static void write_file(const char *name, const void *data, size_t size)
{
    char path[4096];
    snprintf(path, sizeof path, "%s/%s", token_dir(), name);
    FILE *f = fopen(path, "wb");
    if (f) { fwrite(data, 1, size, f); fclose(f); }
}

/* A text file of the token without its trailing line break. */
static char *read_text(const char *name)
{
    long size = 0;
    char *text = (char *)read_file(name, &size);
    while (text && size > 0 && (text[size - 1] == '\n' || text[size - 1] == '\r')) text[--size] = 0;
    return text;
}

static int tries_left(void)
{
    char *text = read_text("tries");
    int tries = text ? atoi(text) : MAX_TRIES;
    free(text);
    return tries;
}

static void set_tries(int tries)
{
    char text[16];
    write_file("tries", text, snprintf(text, sizeof text, "%d", tries));
}

static int is_der(const struct dirent *e)
{
    size_t n = strlen(e->d_name);
    return n > 4 && n < 256 && strcmp(e->d_name + n - 4, ".der") == 0;
}

/* Lists the certificate files in name order; object handle i + 1 is names[i]. */
static void load_objects(void)
{
    struct dirent **list;
    const char *dir = token_dir();
    object_count = 0;
    int n = dir ? scandir(dir, &list, is_der, alphasort) : 0;
    for (int i = 0; i < n; i++) {
        if (object_count < MAX_OBJECTS) strcpy(names[object_count++], list[i]->d_name);
        free(list[i]);
    }
    if (n > 0) free(list);
}

/* One attribute of an object, copied into a buffer the caller frees. */
static unsigned char *attribute(CK_ULONG handle, CK_ULONG type, long *size)
{
    CK_ULONG number;
    unsigned char *value;
    const char *name = names[handle - 1];
    switch (type) {
    case CKA_CLASS: number = CKO_CERTIFICATE; break;
    case CKA_CERTIFICATE_TYPE: number = CKC_X_509; break;
    case CKA_VALUE: return read_file(name, size);
    case CKA_LABEL:
        *size = strlen(name) - 4;
        value = malloc(*size + 1);
        memcpy(value, name, *size);
        return value;
    default: return NULL;
    }
    *size = sizeof number;
    value = malloc(sizeof number);
    memcpy(value, &number, sizeof number);
    return value;
}

static session_t *find_session(CK_ULONG handle)
{
    if (handle < 1 || handle > MAX_SESSIONS || !sessions[handle - 1].open) return NULL;
    return &sessions[handle - 1];
}

static int pin_matches(const unsigned char *pin, CK_ULONG len)
{
    char *stored = read_text("pin");
    int same = stored && strlen(stored) == len && memcmp(stored, pin, len) == 0;
    free(stored);
    return same;
}

/* Checks a PIN against the token and spends one try when it is wrong. */
static CK_RV check_pin(const unsigned char *pin, CK_ULONG len)
{
    int tries = tries_left();
    if (tries <= 0) return CKR_PIN_LOCKED;
    if (!pin_matches(pin, len)) {
        set_tries(tries - 1);
        return CKR_PIN_INCORRECT;
    }
    if (tries != MAX_TRIES) set_tries(MAX_TRIES);
    return CKR_OK;
}

CK_RV C_Initialize(void *args)
{
    (void)args;
    if (initialized) return CKR_CRYPTOKI_ALREADY_INITIALIZED;
    initialized = 1;
    return CKR_OK;
}

CK_RV C_Finalize(void *reserved)
{
    (void)reserved;
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    memset(sessions, 0, sizeof sessions);
    initialized = logged_in = 0;
    return CKR_OK;
}

CK_RV C_GetSlotList(unsigned char tokenPresent, CK_ULONG *slots, CK_ULONG *count)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    if (!count) return CKR_ARGUMENTS_BAD;
    CK_ULONG n = tokenPresent && !token_dir() ? 0 : 1;
    if (slots && *count < n) { *count = n; return CKR_BUFFER_TOO_SMALL; }
    if (slots && n) slots[0] = 0;
    *count = n;
    return CKR_OK;
}

CK_RV C_GetTokenInfo(CK_ULONG slot, unsigned char *info)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    if (slot != 0) return CKR_SLOT_ID_INVALID;
    if (!token_dir()) return CKR_TOKEN_NOT_PRESENT;
    memset(info, ' ', 96);
    char *serial = read_text("serial");
    if (serial) memcpy(info + 80, serial, strlen(serial) < 16 ? strlen(serial) : 16);
    free(serial);

    int tries = tries_left();
    CK_ULONG used = 0, open = 0, rw = 0;
    load_objects();
    for (int i = 0; i < object_count; i++) {
        long size = 0;
        free(read_file(names[i], &size));
        used += size;
    }
    for (int i = 0; i < MAX_SESSIONS; i++) { open += sessions[i].open; rw += sessions[i].open && sessions[i].rw; }
    CK_ULONG fields[] = {
        0x4 | 0x8 | 0x400                               /* login required, PIN and token initialized */
            | (tries > 0 && tries < MAX_TRIES ? 0x10000u : 0) /* PIN count low */
            | (tries == 1 ? 0x20000u : 0)               /* final try */
            | (tries <= 0 ? 0x40000u : 0),              /* locked */
        MAX_SESSIONS, open, MAX_SESSIONS, rw, MAX_PIN, MIN_PIN,
        TOTAL_MEMORY, used > TOTAL_MEMORY ? 0 : TOTAL_MEMORY - used, UNAVAILABLE, UNAVAILABLE
    };
    memcpy(info + 96, fields, sizeof fields);
    memset(info + 140, 0, 4);
    memset(info + 144, ' ', 16);
    return CKR_OK;
}

CK_RV C_OpenSession(CK_ULONG slot, CK_ULONG flags, void *app, void *notify, CK_ULONG *handle)
{
    (void)app; (void)notify;
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    if (slot != 0) return CKR_SLOT_ID_INVALID;
    if (!token_dir()) return CKR_TOKEN_NOT_PRESENT;
    if (!(flags & CKF_SERIAL_SESSION)) return CKR_SESSION_PARALLEL_NOT_SUPPORTED;
    for (int i = 0; i < MAX_SESSIONS; i++) {
        if (sessions[i].open) continue;
        memset(&sessions[i], 0, sizeof sessions[i]);
        sessions[i].open = 1;
        sessions[i].rw = (flags & CKF_RW_SESSION) != 0;
        *handle = i + 1;
        return CKR_OK;
    }
    return CKR_SESSION_COUNT;
}

CK_RV C_CloseSession(CK_ULONG handle)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    session_t *s = find_session(handle);
    if (!s) return CKR_SESSION_HANDLE_INVALID;
    s->open = 0;
    int any = 0;
    for (int i = 0; i < MAX_SESSIONS; i++) any |= sessions[i].open;
    if (!any) logged_in = 0;
    return CKR_OK;
}

CK_RV C_Login(CK_ULONG handle, CK_ULONG user, const unsigned char *pin, CK_ULONG len)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    if (!find_session(handle)) return CKR_SESSION_HANDLE_INVALID;
    if (user != CKU_USER) return CKR_USER_TYPE_INVALID;
    if (logged_in) return CKR_USER_ALREADY_LOGGED_IN;
    CK_RV rv = check_pin(pin, len);
    if (rv == CKR_OK) logged_in = 1;
    long size = 0;
    unsigned char *expired = read_file("expired", &size);
    free(expired);
    return rv == CKR_OK && expired ? CKR_PIN_EXPIRED : rv;
}

CK_RV C_Logout(CK_ULONG handle)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    if (!find_session(handle)) return CKR_SESSION_HANDLE_INVALID;
    if (!logged_in) return CKR_USER_NOT_LOGGED_IN;
    logged_in = 0;
    return CKR_OK;
}

CK_RV C_SetPIN(CK_ULONG handle, const unsigned char *oldPin, CK_ULONG oldLen, const unsigned char *newPin, CK_ULONG newLen)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    session_t *s = find_session(handle);
    if (!s) return CKR_SESSION_HANDLE_INVALID;
    if (!s->rw) return CKR_SESSION_READ_ONLY;
    CK_RV rv = check_pin(oldPin, oldLen);
    if (rv != CKR_OK) return rv;
    if (newLen < MIN_PIN || newLen > MAX_PIN) return CKR_PIN_LEN_RANGE;
    write_file("pin", newPin, newLen);
    char path[4096];
    snprintf(path, sizeof path, "%s/expired", token_dir());
    remove(path);
    return CKR_OK;
}

CK_RV C_FindObjectsInit(CK_ULONG handle, CK_ATTRIBUTE *tmpl, CK_ULONG count)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    session_t *s = find_session(handle);
    if (!s) return CKR_SESSION_HANDLE_INVALID;
    if (s->finding) return CKR_OPERATION_ACTIVE;
    load_objects();
    s->finding = 1;
    s->next = s->count = 0;
    for (int i = 0; i < object_count; i++) {
        int match = 1;
        for (CK_ULONG a = 0; a < count && match; a++) {
            long size = 0;
            unsigned char *value = attribute(i + 1, tmpl[a].type, &size);
            match = value && size == (long)tmpl[a].ulValueLen && memcmp(value, tmpl[a].pValue, size) == 0;
            free(value);
        }
        if (match) s->found[s->count++] = i + 1;
    }
    return CKR_OK;
}

CK_RV C_FindObjects(CK_ULONG handle, CK_ULONG *objects, CK_ULONG max, CK_ULONG *count)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    session_t *s = find_session(handle);
    if (!s) return CKR_SESSION_HANDLE_INVALID;
    if (!s->finding) return CKR_OPERATION_NOT_INITIALIZED;
    *count = 0;
    while (*count < max && s->next < s->count) objects[(*count)++] = s->found[s->next++];
    return CKR_OK;
}

CK_RV C_FindObjectsFinal(CK_ULONG handle)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    session_t *s = find_session(handle);
    if (!s) return CKR_SESSION_HANDLE_INVALID;
    if (!s->finding) return CKR_OPERATION_NOT_INITIALIZED;
    s->finding = 0;
    return CKR_OK;
}

CK_RV C_GetAttributeValue(CK_ULONG handle, CK_ULONG object, CK_ATTRIBUTE *tmpl, CK_ULONG count)
{
    if (!initialized) return CKR_CRYPTOKI_NOT_INITIALIZED;
    if (!find_session(handle)) return CKR_SESSION_HANDLE_INVALID;
    load_objects();
    if (object < 1 || object > (CK_ULONG)object_count) return CKR_OBJECT_HANDLE_INVALID;
    CK_RV rv = CKR_OK;
    for (CK_ULONG a = 0; a < count; a++) {
        long size = 0;
        unsigned char *value = attribute(object, tmpl[a].type, &size);
        if (!value) { tmpl[a].ulValueLen = UNAVAILABLE; rv = CKR_ATTRIBUTE_TYPE_INVALID; continue; }
        if (tmpl[a].pValue && tmpl[a].ulValueLen < (CK_ULONG)size) rv = CKR_BUFFER_TOO_SMALL;
        else if (tmpl[a].pValue) memcpy(tmpl[a].pValue, value, size);
        tmpl[a].ulValueLen = tmpl[a].pValue && tmpl[a].ulValueLen < (CK_ULONG)size ? UNAVAILABLE : (CK_ULONG)size;
        free(value);
    }
    return rv;
}
