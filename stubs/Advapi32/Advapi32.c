/* Stand-in for the Windows Credential Manager calls of Advapi32 that 204's ManagedCredential makes
   (CredReadW, CredWriteW, CredDeleteW, CredEnumerateW, CredFree), which Mono lacks: a store of
   credentials held by the process, not persisted. Strings are UTF-16, as the callers marshal them; a
   failed call sets errno, which Mono reports as the last Win32 error. */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_NOT_FOUND 1168
#define ERROR_INVALID_PARAMETER 87
#define ALIGNED(size) (((size) + 7) & ~(size_t)7)

typedef uint16_t wchar;

typedef struct {
    uint32_t Flags;
    uint32_t Type;
    wchar *TargetName;
    wchar *Comment;
    uint32_t LastWrittenLow, LastWrittenHigh;
    uint32_t CredentialBlobSize;
    uint8_t *CredentialBlob;
    uint32_t Persist;
    uint32_t AttributeCount;
    void *Attributes;
    wchar *TargetAlias;
    wchar *UserName;
} CREDENTIALW;

typedef struct entry { CREDENTIALW *credential; struct entry *next; } entry;

static entry *store;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static size_t wlen(const wchar *s) { size_t n = 0; while (s && s[n]) n++; return n; }

static size_t wsize(const wchar *s) { return s ? (wlen(s) + 1) * sizeof(wchar) : 0; }

static int wequal(const wchar *a, const wchar *b) {
    size_t n = wlen(a);
    return n == wlen(b) && memcmp(a, b, n * sizeof(wchar)) == 0;
}

/* A filter matches a target equal to it, or, ending in '*', a target that starts with the rest. */
static int matches(const wchar *filter, const wchar *target) {
    size_t n = wlen(filter);
    if (n > 0 && filter[n - 1] == '*')
        return wlen(target) >= n - 1 && memcmp(filter, target, (n - 1) * sizeof(wchar)) == 0;
    return wequal(filter, target);
}

/* The bytes a credential and what it points to take in one block. */
static size_t block(const CREDENTIALW *c) {
    return ALIGNED(sizeof *c) + ALIGNED(wsize(c->TargetName)) + ALIGNED(wsize(c->Comment))
        + ALIGNED(c->CredentialBlobSize) + ALIGNED(wsize(c->TargetAlias)) + ALIGNED(wsize(c->UserName));
}

static char *put(char *at, void **field, const void *from, size_t size) {
    *field = size ? memcpy(at, from, size) : NULL;
    return at + ALIGNED(size);
}

/* Copies the credential into one block at 'at' and returns the end of that block. */
static char *copy(const CREDENTIALW *c, char *at) {
    CREDENTIALW *result = (CREDENTIALW *)at;
    *result = *c;
    result->AttributeCount = 0;
    result->Attributes = NULL;
    at += ALIGNED(sizeof *c);
    at = put(at, (void **)&result->TargetName, c->TargetName, wsize(c->TargetName));
    at = put(at, (void **)&result->Comment, c->Comment, wsize(c->Comment));
    at = put(at, (void **)&result->CredentialBlob, c->CredentialBlob, c->CredentialBlobSize);
    at = put(at, (void **)&result->TargetAlias, c->TargetAlias, wsize(c->TargetAlias));
    return put(at, (void **)&result->UserName, c->UserName, wsize(c->UserName));
}

static CREDENTIALW *duplicate(const CREDENTIALW *c) {
    char *at = malloc(block(c));
    copy(c, at);
    return (CREDENTIALW *)at;
}

static entry **find(const wchar *target, uint32_t type) {
    entry **at = &store;
    while (*at && !((*at)->credential->Type == type && wequal((*at)->credential->TargetName, target)))
        at = &(*at)->next;
    return at;
}

int CredReadW(const wchar *target, uint32_t type, uint32_t flags, CREDENTIALW **credential) {
    pthread_mutex_lock(&lock);
    entry *found = *find(target, type);
    if (found)
        *credential = duplicate(found->credential);
    pthread_mutex_unlock(&lock);
    if (!found) { errno = ERROR_NOT_FOUND; return 0; }
    return 1;
}

/* Adds the credential, or replaces the one of the same type and target. */
int CredWriteW(const CREDENTIALW *credential, uint32_t flags) {
    if (!credential || wlen(credential->TargetName) == 0) { errno = ERROR_INVALID_PARAMETER; return 0; }
    pthread_mutex_lock(&lock);
    entry **at = find(credential->TargetName, credential->Type);
    if (*at)
        free((*at)->credential);
    else
        *at = calloc(1, sizeof **at);
    (*at)->credential = duplicate(credential);
    pthread_mutex_unlock(&lock);
    return 1;
}

int CredDeleteW(const wchar *target, uint32_t type, uint32_t flags) {
    pthread_mutex_lock(&lock);
    entry **at = find(target, type), *found = *at;
    if (found) {
        *at = found->next;
        free(found->credential);
        free(found);
    }
    pthread_mutex_unlock(&lock);
    if (!found) { errno = ERROR_NOT_FOUND; return 0; }
    return 1;
}

/* The credentials whose targets match the filter (all of them without one), as an array of pointers
   that is one block with the credentials it names, freed by one CredFree. */
int CredEnumerateW(const wchar *filter, uint32_t flags, uint32_t *count, CREDENTIALW ***credentials) {
    uint32_t n = 0;
    size_t total = 0;
    pthread_mutex_lock(&lock);
    for (entry *e = store; e; e = e->next)
        if (!filter || matches(filter, e->credential->TargetName)) { n++; total += block(e->credential); }
    if (n > 0) {
        CREDENTIALW **list = malloc(ALIGNED(n * sizeof *list) + total);
        char *at = (char *)list + ALIGNED(n * sizeof *list);
        n = 0;
        for (entry *e = store; e; e = e->next)
            if (!filter || matches(filter, e->credential->TargetName)) { list[n++] = (CREDENTIALW *)at; at = copy(e->credential, at); }
        *count = n;
        *credentials = list;
    }
    pthread_mutex_unlock(&lock);
    if (n == 0) { errno = ERROR_NOT_FOUND; return 0; }
    return 1;
}

int CredFree(void *buffer) {
    free(buffer);
    return 1;
}
