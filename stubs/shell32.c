/*
 * Stand-in for the Windows shell's SHAddToRecentDocs (shell32.dll), which Linux lacks.
 * Built by DietDiary.csproj into libshell32.so and mapped by the dllmap in app.config.
 * Like the shell's Recent folder, it records each document path it is given, one UTF-8 line
 * each, in $XDG_DATA_HOME/recent_docs.txt (~/.local/share/recent_docs.txt). The program
 * hands only UTF-16 paths (SHARD_PATHW).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static void list_path(char *buf, size_t size)
{
	const char *data = getenv("XDG_DATA_HOME");
	const char *home = getenv("HOME");
	if (data != NULL && data[0] != '\0')
		snprintf(buf, size, "%s/recent_docs.txt", data);
	else
	{
		snprintf(buf, size, "%s/.local", home ? home : ".");
		mkdir(buf, 0755);
		strncat(buf, "/share", size - strlen(buf) - 1);
		mkdir(buf, 0755);
		strncat(buf, "/recent_docs.txt", size - strlen(buf) - 1);
	}
}

/* Writes one UTF-16 string as UTF-8. */
static void put_utf16(FILE *f, const unsigned short *s)
{
	while (*s)
	{
		unsigned long c = *s++;
		if (c >= 0xD800 && c < 0xDC00 && *s >= 0xDC00 && *s < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*s++ - 0xDC00);
		if (c < 0x80) fputc((int)c, f);
		else if (c < 0x800) { fputc(0xC0 | (c >> 6), f); fputc(0x80 | (c & 0x3F), f); }
		else if (c < 0x10000) { fputc(0xE0 | (c >> 12), f); fputc(0x80 | ((c >> 6) & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
		else { fputc(0xF0 | (c >> 18), f); fputc(0x80 | ((c >> 12) & 0x3F), f); fputc(0x80 | ((c >> 6) & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
	}
}

void SHAddToRecentDocs(unsigned int flags, const void *pv)
{
	char path[4096];
	FILE *f;
	list_path(path, sizeof path);
	f = fopen(path, "a");
	if (f == NULL)
		return;
	put_utf16(f, (const unsigned short *)pv);
	fputc('\n', f);
	fclose(f);
}
