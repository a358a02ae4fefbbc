/*
 * Stand-in for the mail host, MAPI32.DLL (Simple MAPI), which Linux lacks. It is built by
 * DietDiary.csproj into libmapi32.so and mapped by the dllmap in app.config. MAPISendMail sends
 * nothing and shows no form: it writes each message, with its recipients, subject, body (HTML
 * when the body starts with '<') and attachments, as a MIME file messageN.eml into the outbox
 * folder that the environment setting MAPI_OUTBOX names ($HOME/Outbox when it is not set).
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct {
	uint32_t reserved, recipClass;
	char *name, *address;
	uint32_t entryIdSize;
	void *entryId;
} MapiRecipDesc;

typedef struct {
	uint32_t reserved, flags;
	int32_t position;
	char *pathName, *fileName;
	void *fileType;
} MapiFileDesc;

typedef struct {
	uint32_t reserved;
	char *subject, *noteText, *messageType, *dateReceived, *conversationId;
	uint32_t flags;
	MapiRecipDesc *originator;
	uint32_t recipCount;
	MapiRecipDesc *recips;
	uint32_t fileCount;
	MapiFileDesc *files;
} MapiMessage;

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define BOUNDARY "=_outbox_part"

static const char *FileName(const MapiFileDesc *file)
{
	const char *slash;
	if (file->fileName != NULL && file->fileName[0] != '\0')
		return file->fileName;
	slash = strrchr(file->pathName, '/');
	return slash != NULL ? slash + 1 : file->pathName;
}

static void WriteBase64(FILE *out, FILE *in)
{
	static const char digits[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
	unsigned char block[57];
	size_t count, i;
	while ((count = fread(block, 1, sizeof block, in)) > 0) {
		for (i = 0; i < count; i += 3) {
			unsigned long bits = (unsigned long)block[i] << 16;
			if (i + 1 < count) bits |= (unsigned long)block[i + 1] << 8;
			if (i + 2 < count) bits |= block[i + 2];
			fputc(digits[(bits >> 18) & 63], out);
			fputc(digits[(bits >> 12) & 63], out);
			fputc(i + 1 < count ? digits[(bits >> 6) & 63] : '=', out);
			fputc(i + 2 < count ? digits[bits & 63] : '=', out);
		}
		fputs("\r\n", out);
	}
}

uint32_t MAPISendMail(uintptr_t session, uintptr_t uiParam, MapiMessage *message, uint32_t flags, uint32_t reserved)
{
	static const char *classes[] = { "From", "To", "Cc", "Bcc" };
	char folder[4096], path[4200];
	const char *body = message->noteText != NULL ? message->noteText : "";
	FILE *out, *in;
	uint32_t i;
	int n;

	for (i = 0; i < message->fileCount; i++) {
		in = fopen(message->files[i].pathName, "rb");
		if (in == NULL)
			return MAPI_E_ATTACHMENT_NOT_FOUND;
		fclose(in);
	}
	if (getenv("MAPI_OUTBOX") != NULL)
		snprintf(folder, sizeof folder, "%s", getenv("MAPI_OUTBOX"));
	else
		snprintf(folder, sizeof folder, "%s/Outbox", getenv("HOME") != NULL ? getenv("HOME") : ".");
	mkdir(folder, 0777);
	out = NULL;
	for (n = 1; out == NULL; n++) {
		snprintf(path, sizeof path, "%s/message%d.eml", folder, n);
		out = fopen(path, "wx");
		if (out == NULL && errno != EEXIST)
			return MAPI_E_FAILURE;
	}

	for (i = 0; i < message->recipCount; i++) {
		MapiRecipDesc *recip = &message->recips[i];
		fprintf(out, "%s: ", classes[recip->recipClass < 4 ? recip->recipClass : 1]);
		if (recip->address != NULL)
			fprintf(out, "\"%s\" <%s>\r\n", recip->name != NULL ? recip->name : "", recip->address);
		else
			fprintf(out, "%s\r\n", recip->name != NULL ? recip->name : "");
	}
	fprintf(out, "Subject: %s\r\n", message->subject != NULL ? message->subject : "");
	fprintf(out, "MIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"" BOUNDARY "\"\r\n\r\n");
	fprintf(out, "--" BOUNDARY "\r\nContent-Type: text/%s; charset=utf-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\n%s\r\n",
		body[strspn(body, " \t\r\n")] == '<' ? "html" : "plain", body);
	for (i = 0; i < message->fileCount; i++) {
		fprintf(out, "--" BOUNDARY "\r\nContent-Type: application/octet-stream; name=\"%s\"\r\n", FileName(&message->files[i]));
		fprintf(out, "Content-Disposition: attachment; filename=\"%s\"\r\nContent-Transfer-Encoding: base64\r\n\r\n", FileName(&message->files[i]));
		in = fopen(message->files[i].pathName, "rb");
		if (in != NULL) {
			WriteBase64(out, in);
			fclose(in);
		}
	}
	fprintf(out, "--" BOUNDARY "--\r\n");
	return fclose(out) == 0 ? SUCCESS_SUCCESS : MAPI_E_FAILURE;
}
