/* Stand-in for the two Win32 profile functions of kernel32 that src/SelraNo/IniFile.cs imports
 * ([DllImport("kernel32")]): WritePrivateProfileStringA and GetPrivateProfileStringA, doing the real work on the INI
 * file. Built as libkernel32.so, which Mono loads for "kernel32" on Linux. Sections and keys match ignoring case;
 * spaces around keys and values are dropped. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

/* The whole file as an array of lines (without their line ends). */
typedef struct { char **lines; int count; } ini_t;

static void ini_load(ini_t *ini, const char *path)
{
    ini->lines = NULL;
    ini->count = 0;
    FILE *f = fopen(path, "r");
    if (!f) return;
    char *line = NULL;
    size_t cap = 0;
    ssize_t n;
    while ((n = getline(&line, &cap, f)) >= 0) {
        while (n > 0 && (line[n - 1] == '\n' || line[n - 1] == '\r')) line[--n] = '\0';
        ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
        ini->lines[ini->count++] = strdup(line);
    }
    free(line);
    fclose(f);
}

static void ini_free(ini_t *ini)
{
    for (int i = 0; i < ini->count; i++) free(ini->lines[i]);
    free(ini->lines);
}

/* Copies s without the spaces around it into out (of size cap). */
static void trimmed(const char *s, size_t len, char *out, size_t cap)
{
    while (len > 0 && isspace((unsigned char)*s)) { s++; len--; }
    while (len > 0 && isspace((unsigned char)s[len - 1])) len--;
    if (len >= cap) len = cap - 1;
    memcpy(out, s, len);
    out[len] = '\0';
}

/* The section a line opens, or 0 if it opens none. */
static int section_of(const char *line, char *name, size_t cap)
{
    const char *open = strchr(line, '[');
    const char *close = open ? strchr(open, ']') : NULL;
    for (const char *p = line; p < (open ? open : line); p++) if (!isspace((unsigned char)*p)) return 0;
    if (!open || !close) return 0;
    trimmed(open + 1, (size_t)(close - open - 1), name, cap);
    return 1;
}

/* Index of the line holding key in section (and, through *end, of the line after the section's last line). */
static int find_key(const ini_t *ini, const char *section, const char *key, int *section_found, int *end)
{
    char name[1024];
    int in = 0;
    *section_found = 0;
    *end = ini->count;
    for (int i = 0; i < ini->count; i++) {
        if (section_of(ini->lines[i], name, sizeof name)) {
            if (in) { *end = i; return -1; }
            in = strcasecmp(name, section) == 0;
            if (in) *section_found = 1;
            continue;
        }
        if (!in) continue;
        const char *eq = strchr(ini->lines[i], '=');
        if (!eq) continue;
        trimmed(ini->lines[i], (size_t)(eq - ini->lines[i]), name, sizeof name);
        if (strcasecmp(name, key) == 0) return i;
    }
    return -1;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    if (!section || !key || !path) return 0;
    ini_t ini;
    ini_load(&ini, path);
    int found_section, end;
    int at = find_key(&ini, section, key, &found_section, &end);

    size_t len = strlen(key) + (value ? strlen(value) : 0) + 2;
    char *entry = malloc(len);
    snprintf(entry, len, "%s=%s", key, value ? value : "");

    FILE *f = fopen(path, "w");
    if (!f) { free(entry); ini_free(&ini); return 0; }
    for (int i = 0; i < ini.count; i++) {
        if (i == at) { fprintf(f, "%s\n", entry); continue; }
        if (at < 0 && found_section && i == end) fprintf(f, "%s\n", entry);
        fprintf(f, "%s\n", ini.lines[i]);
    }
    if (at < 0 && found_section && end == ini.count) fprintf(f, "%s\n", entry);
    if (!found_section) fprintf(f, "[%s]\n%s\n", section, entry);
    fclose(f);
    free(entry);
    ini_free(&ini);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, int size, const char *path)
{
    if (!out || size <= 0) return 0;
    const char *value = def ? def : "";
    char found[4096];
    ini_t ini;
    ini_load(&ini, path ? path : "");
    int found_section, end;
    int at = section && key ? find_key(&ini, section, key, &found_section, &end) : -1;
    if (at >= 0) {
        const char *eq = strchr(ini.lines[at], '=');
        trimmed(eq + 1, strlen(eq + 1), found, sizeof found);
        value = found;
    }
    size_t n = strlen(value);
    if (n > (size_t)size - 1) n = (size_t)size - 1;
    memcpy(out, value, n);
    out[n] = '\0';
    ini_free(&ini);
    return (int)n;
}
