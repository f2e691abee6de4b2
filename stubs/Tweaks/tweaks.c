/*
 * Stand-in for the maker's native tweak module Tweaks.dll, which tweaks a Windows
 * system and can't be had here. It plays the system being tweaked from a plain
 * text database: one item a line, "Category Item Id OptNum", split on white space,
 * where OptNum is how many sub-items of that item need optimizing now.
 * Strings cross as UTF-16; every export returns 0 or a TweakLibResults code.
 * Built by Tweaks.targets with gcc into the output folder as Tweaks.dll.so.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <uchar.h>

enum
{
    Success = 0,
    IsNotinitialized = 4,
    FileNotExist = 10,
    InvalidParams = 15,
    ErrorInvalidFileFormat = 18,
    InvalidXml = 21
};

typedef void (*TweakCallback)(const char16_t *xml);

typedef struct
{
    char *category;
    char *name;
    int id;
    int fileNum;   /* OptNum as the database file gave it */
    int num;       /* OptNum now */
    int beforeNum; /* OptNum before the last __StartTweak */
} Item;

static int initialized;
static Item *items;
static int itemCount;
static char logPath[4096];

/* UTF-16 to a new UTF-8 string. */
static char *ToUtf8(const char16_t *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++)
    {
        unsigned long c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80)
            *p++ = (char)c;
        else if (c < 0x800)
            *p++ = (char)(0xC0 | c >> 6);
        else if (c < 0x10000)
            *p++ = (char)(0xE0 | c >> 12);
        else
            *p++ = (char)(0xF0 | c >> 18);
        for (int shift = c < 0x80 ? -6 : c < 0x800 ? 0 : c < 0x10000 ? 6 : 12; shift >= 0; shift -= 6)
            *p++ = (char)(0x80 | ((c >> shift) & 0x3F));
    }
    *p = 0;
    return out;
}

/* UTF-8 to a new UTF-16 string. */
static char16_t *ToUtf16(const char *s)
{
    const unsigned char *u = (const unsigned char *)s;
    char16_t *out = malloc((strlen(s) + 1) * sizeof(char16_t)), *p = out;
    while (*u)
    {
        unsigned long c = *u++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? 0x3F >> more : 0x7F;
        for (; more > 0 && *u; more--)
            c = (c << 6) | (*u++ & 0x3F);
        if (c >= 0x10000)
        {
            *p++ = (char16_t)(0xD800 + ((c - 0x10000) >> 10));
            c = 0xDC00 + ((c - 0x10000) & 0x3FF);
        }
        *p++ = (char16_t)c;
    }
    *p = 0;
    return out;
}

static void Log(const char *call)
{
    FILE *f = logPath[0] ? fopen(logPath, "a") : NULL;
    if (f)
    {
        fprintf(f, "%s\n", call);
        fclose(f);
    }
}

static void FreeItems(void)
{
    for (int i = 0; i < itemCount; i++)
    {
        free(items[i].category);
        free(items[i].name);
    }
    free(items);
    items = NULL;
    itemCount = 0;
    initialized = 0;
}

static int ParseInt(const char *s, int *value)
{
    char *end;
    long v = s ? strtol(s, &end, 10) : 0;
    if (!s || !*s || *end)
        return 0;
    *value = (int)v;
    return 1;
}

int __InitModule(const char16_t *dataFilePath, const char16_t *logDir)
{
    char *path = ToUtf8(dataFilePath), *dir = ToUtf8(logDir);
    snprintf(logPath, sizeof logPath, "%s/Tweaks.log", dir);
    free(dir);
    FreeItems();

    FILE *f = fopen(path, "r");
    int result = f ? Success : FileNotExist;
    char *line = NULL;
    size_t size = 0;
    while (result == Success && getline(&line, &size, f) != -1)
    {
        const char *sep = " \t\r\n";
        char *fields[5];
        fields[0] = strtok(line, sep);
        for (int i = 1; i < 5; i++)
            fields[i] = strtok(NULL, sep);
        if (!fields[0])
            continue;

        Item item = { 0 };
        if (!fields[3] || fields[4] || !ParseInt(fields[2], &item.id) || !ParseInt(fields[3], &item.fileNum))
        {
            result = ErrorInvalidFileFormat;
            break;
        }
        item.category = strdup(fields[0]);
        item.name = strdup(fields[1]);
        item.num = item.beforeNum = item.fileNum;
        items = realloc(items, (itemCount + 1) * sizeof(Item));
        items[itemCount++] = item;
    }
    free(line);
    if (f)
        fclose(f);

    char message[4200];
    snprintf(message, sizeof message, "__InitModule %s: %d", path, result);
    Log(message);
    free(path);
    if (result != Success)
        FreeItems();
    initialized = result == Success;
    return result;
}

int __FreeModule(void)
{
    Log("__FreeModule");
    if (!initialized)
        return IsNotinitialized;
    FreeItems();
    return Success;
}

int __OptimizeStatus(TweakCallback callback)
{
    Log("__OptimizeStatus");
    if (!initialized)
        return IsNotinitialized;

    char *xml = NULL;
    size_t size = 0;
    FILE *out = open_memstream(&xml, &size);
    fputs("<OptimizeStatus>", out);
    for (int i = 0; i < itemCount; i++)
    {
        int seen = 0;
        for (int j = 0; j < i && !seen; j++)
            seen = strcmp(items[j].category, items[i].category) == 0;
        if (seen)
            continue;

        fprintf(out, "<%s>", items[i].category);
        for (int j = i; j < itemCount; j++)
        {
            if (strcmp(items[j].category, items[i].category) == 0)
                fprintf(out, "<%s><ID>%d</ID><OptNum>%d</OptNum></%s>", items[j].name, items[j].id, items[j].num, items[j].name);
        }
        fprintf(out, "</%s>", items[i].category);
    }
    fputs("</OptimizeStatus>", out);
    fclose(out);

    char16_t *wide = ToUtf16(xml);
    callback(wide);
    free(wide);
    free(xml);
    return Success;
}

static const char *SkipSpace(const char *p)
{
    while (*p == ' ' || *p == '\t' || *p == '\r' || *p == '\n')
        p++;
    return p;
}

static const char *Expect(const char *p, const char *text)
{
    p = SkipSpace(p);
    return strncmp(p, text, strlen(text)) == 0 ? p + strlen(text) : NULL;
}

static Item *FindItem(int id)
{
    for (int i = 0; i < itemCount; i++)
    {
        if (items[i].id == id)
            return &items[i];
    }
    return NULL;
}

int __StartTweak(const char16_t *data)
{
    Log("__StartTweak");
    if (!initialized)
        return IsNotinitialized;

    char *xml = ToUtf8(data);
    int *ids = malloc((strlen(xml) + 1) * sizeof(int)), idCount = 0;
    int result = InvalidXml;
    const char *p = Expect(xml, "<ToTweakCategory>");
    while (p)
    {
        const char *next = Expect(p, "<ID>");
        if (!next)
        {
            p = Expect(p, "</ToTweakCategory>");
            if (p && !*SkipSpace(p))
                result = Success;
            break;
        }
        char *end;
        ids[idCount++] = (int)strtol(next, &end, 10);
        p = end == next ? NULL : Expect(end, "</ID>");
    }

    for (int i = 0; i < idCount && result == Success; i++)
    {
        if (!FindItem(ids[i]))
            result = InvalidParams;
    }
    if (result == Success)
    {
        for (int i = 0; i < itemCount; i++)
            items[i].beforeNum = items[i].num;
        for (int i = 0; i < idCount; i++)
            FindItem(ids[i])->num = 0;
    }
    free(ids);
    free(xml);
    return result;
}

int __RestoreToBeforeOptimize(void)
{
    Log("__RestoreToBeforeOptimize");
    if (!initialized)
        return IsNotinitialized;
    for (int i = 0; i < itemCount; i++)
        items[i].num = items[i].beforeNum;
    return Success;
}

int __RestoreToWindowsDefault(void)
{
    Log("__RestoreToWindowsDefault");
    if (!initialized)
        return IsNotinitialized;
    for (int i = 0; i < itemCount; i++)
        items[i].num = items[i].fileNum;
    return Success;
}
