/*
 * Stand-in for the PC/SC library that SmartCardReader imports as "winscard.dll" (Mono binds it
 * here through Program.exe.config), with the Windows ABI it declares: UTF-16 reader names and
 * SCARD_READERSTATEW (two pointers, three 32-bit DWORDs, 36 ATR bytes).
 *
 * The readers are the files in the folder that STUB_READER_DIR names: a file's name is a reader's
 * name and its content the ATR of the card in it, in hex; an empty file is an empty reader. No
 * folder means that the smart-card service is not running.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct {
    const uint16_t *szReader;
    void *pvUserData;
    uint32_t dwCurrentState, dwEventState, cbAtr;
    unsigned char rgbAtr[36];
} SCARD_READERSTATEW;

#define SCARD_S_SUCCESS 0
#define SCARD_E_INVALID_HANDLE 0x80100003u
#define SCARD_E_INVALID_PARAMETER 0x80100004u
#define SCARD_E_INSUFFICIENT_BUFFER 0x80100008u
#define SCARD_E_TIMEOUT 0x8010000Au
#define SCARD_E_NO_SERVICE 0x8010001Du
#define SCARD_E_NO_READERS_AVAILABLE 0x8010002Eu
#define SCARD_STATE_CHANGED 0x02
#define SCARD_STATE_UNKNOWN 0x04
#define SCARD_STATE_EMPTY 0x10
#define SCARD_STATE_PRESENT 0x20
#define MAX_CONTEXTS 64

static int contexts[MAX_CONTEXTS];

static const char *reader_dir(void)
{
    const char *dir = getenv("STUB_READER_DIR");
    DIR *d = dir && *dir ? opendir(dir) : NULL;
    if (!d) return NULL;
    closedir(d);
    return dir;
}

static int valid(intptr_t context)
{
    return context >= 1 && context <= MAX_CONTEXTS && contexts[context - 1];
}

static int is_reader(const struct dirent *e) { return e->d_name[0] != '.'; }

uint32_t SCardEstablishContext(uint32_t scope, void *reserved1, void *reserved2, intptr_t *context)
{
    (void)scope; (void)reserved1; (void)reserved2;
    if (!context) return SCARD_E_INVALID_PARAMETER;
    if (!reader_dir()) return SCARD_E_NO_SERVICE;
    for (int i = 0; i < MAX_CONTEXTS; i++) {
        if (contexts[i]) continue;
        contexts[i] = 1;
        *context = i + 1;
        return SCARD_S_SUCCESS;
    }
    return SCARD_E_NO_SERVICE;
}

uint32_t SCardReleaseContext(intptr_t context)
{
    if (!valid(context)) return SCARD_E_INVALID_HANDLE;
    contexts[context - 1] = 0;
    return SCARD_S_SUCCESS;
}

/* The readers as a multi-string: names ended by a zero, and one more zero at the end. */
uint32_t SCardListReadersW(intptr_t context, const uint16_t *groups, uint16_t *readers, uint32_t *length)
{
    (void)groups;
    struct dirent **list;
    if (!valid(context)) return SCARD_E_INVALID_HANDLE;
    if (!length) return SCARD_E_INVALID_PARAMETER;
    const char *dir = reader_dir();
    int n = dir ? scandir(dir, &list, is_reader, alphasort) : -1;
    if (n <= 0) { if (n == 0) free(list); return SCARD_E_NO_READERS_AVAILABLE; }
    uint32_t needed = 1;
    for (int i = 0; i < n; i++) needed += strlen(list[i]->d_name) + 1;
    uint32_t rv = SCARD_S_SUCCESS;
    if (readers && *length < needed) rv = SCARD_E_INSUFFICIENT_BUFFER;
    else if (readers) {
        uint16_t *p = readers;
        for (int i = 0; i < n; i++) {
            for (const unsigned char *c = (const unsigned char *)list[i]->d_name; *c; c++) *p++ = *c;
            *p++ = 0;
        }
        *p = 0;
    }
    for (int i = 0; i < n; i++) free(list[i]);
    free(list);
    *length = needed;
    return rv;
}

/* Reads a reader's file into the state: its ATR when a card is in it. */
static uint32_t read_state(const uint16_t *name, unsigned char *atr, uint32_t *atr_length)
{
    char narrow[256], path[4096], text[256];
    size_t i = 0;
    for (; name[i] && i < sizeof narrow - 1; i++) narrow[i] = (char)name[i];
    narrow[i] = 0;
    snprintf(path, sizeof path, "%s/%s", reader_dir(), narrow);
    FILE *f = fopen(path, "r");
    if (!f) return SCARD_STATE_UNKNOWN;
    size_t n = fread(text, 1, sizeof text - 1, f);
    fclose(f);
    text[n] = 0;
    *atr_length = 0;
    for (char *c = text; *atr_length < 36 && isxdigit((unsigned char)c[0]) && isxdigit((unsigned char)c[1]); c += 2) {
        unsigned int byte;
        sscanf(c, "%2x", &byte);
        atr[(*atr_length)++] = (unsigned char)byte;
        while (c[2] == ' ' || c[2] == ':') c++;
    }
    return *atr_length ? SCARD_STATE_PRESENT : SCARD_STATE_EMPTY;
}

/* Reports each reader's state, waiting up to timeout milliseconds for one to differ from what
   the caller knows. */
uint32_t SCardGetStatusChangeW(intptr_t context, uint32_t timeout, SCARD_READERSTATEW *states, uint32_t count)
{
    if (!valid(context)) return SCARD_E_INVALID_HANDLE;
    if (!reader_dir()) return SCARD_E_NO_SERVICE;
    for (uint32_t waited = 0;; waited += 100) {
        int changed = 0;
        for (uint32_t i = 0; i < count; i++) {
            uint32_t state = read_state(states[i].szReader, states[i].rgbAtr, &states[i].cbAtr);
            if (state != (states[i].dwCurrentState & ~SCARD_STATE_CHANGED)) { state |= SCARD_STATE_CHANGED; changed = 1; }
            states[i].dwEventState = state;
        }
        if (changed) return SCARD_S_SUCCESS;
        if (timeout != 0xFFFFFFFFu && waited >= timeout) return SCARD_E_TIMEOUT;
        usleep(100000);
    }
}
