/* Stand-in for the three Windows profile functions that ElleRix.Helper.IniReader imports:
   GetPrivateProfileString, WritePrivateProfileString and GetPrivateProfileSection.
   Section and key names are compared without regard to case; strings are 8-bit C strings. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LINE 4096

/* The whole file, NUL-terminated, or NULL when it can't be read. */
static char *load(const char *file)
{
    FILE *f = fopen(file, "rb");
    char *text;
    long n;

    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    rewind(f);
    text = malloc(n + 1);
    text[fread(text, 1, n, f)] = '\0';
    fclose(f);
    return text;
}

/* Copies the line at q into line and returns the start of the next one. */
static const char *next_line(const char *q, char *line)
{
    size_t len = strcspn(q, "\n"), n = len < LINE ? len : LINE - 1;

    memcpy(line, q, n);
    line[n] = '\0';
    return q[len] ? q + len + 1 : q + len;
}

static char *trim(char *s)
{
    char *e;

    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = '\0';
    return s;
}

/* p is a trimmed line starting with '['. */
static int is_section(char *p, const char *section)
{
    char *end = strchr(p, ']');

    if (end)
        *end = '\0';
    return strcasecmp(trim(p + 1), section) == 0;
}

/* Cuts the trimmed line p at '=' and gives its trimmed value when its key is key, else NULL. */
static char *key_value(char *p, const char *key)
{
    char *eq = strchr(p, '=');

    if (!eq)
        return NULL;
    *eq = '\0';
    return strcasecmp(trim(p), key) == 0 ? trim(eq + 1) : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *file)
{
    char *text = load(file), line[LINE], *p;
    const char *q, *value = def ? def : "";
    int in = 0, n;

    for (q = text; q && *q;)
    {
        q = next_line(q, line);
        p = trim(line);
        if (*p == '[')
            in = is_section(p, section);
        else if (in && (p = key_value(p, key)))
        {
            value = p;
            break;
        }
    }
    n = strlen(value);
    if (n > size - 1)
        n = size - 1;
    memcpy(buf, value, n);
    buf[n] = '\0';
    free(text);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char *text = load(file), line[LINE], *p;
    const char *q, *start, *at = NULL, *end = NULL;
    int found;
    FILE *f;

    if (!text)
        text = calloc(1, 1);
    /* at: where the key's line goes, end: where the text after it resumes. */
    for (q = text; *q && !end;)
    {
        start = q;
        q = next_line(q, line);
        p = trim(line);
        if (*p == '[')
        {
            if (at)
                break;
            if (is_section(p, section))
                at = q;
        }
        else if (at && *p)
        {
            if (key_value(p, key))
            {
                at = start;
                end = q;
            }
            else
                at = q;
        }
    }
    found = at != NULL;
    if (!found)
        at = text + strlen(text);
    if (!end)
        end = at;

    f = fopen(file, "w");
    if (!f)
    {
        free(text);
        return 0;
    }
    fwrite(text, 1, at - text, f);
    if (at > text && at[-1] != '\n')
        fputc('\n', f);
    if (!found)
        fprintf(f, "[%s]\n", section);
    fprintf(f, "%s=%s\n", key, value);
    fputs(end, f);
    free(text);
    return fclose(f) == 0;
}

int GetPrivateProfileSection(const char *section, char *buf, int size, const char *file)
{
    char *text = load(file), line[LINE], *p;
    const char *q;
    int in = 0, n = 0, len;

    for (q = text; q && *q;)
    {
        q = next_line(q, line);
        p = trim(line);
        if (*p == '[')
            in = is_section(p, section);
        else if (in && *p && *p != ';')
        {
            len = strlen(p);
            /* Each entry needs its NUL, and the list one more. */
            if (n + len + 2 > size)
            {
                if (size - 2 > n)
                    memcpy(buf + n, p, size - 2 - n);
                n = size - 2;
                buf[n + 1] = '\0';
                break;
            }
            memcpy(buf + n, p, len + 1);
            n += len + 1;
        }
    }
    buf[n] = '\0';
    free(text);
    return n;
}
