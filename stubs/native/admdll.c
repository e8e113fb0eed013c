/* Stand-in for admdll.dll, the ADM data model library that ProFESDataModel calls. It reports
   build 33 and reads a tab-delimited file of its own plain format, one value a line:
   <Dsc number> TAB <offset> TAB <value>. The getters look a value up by Dsc number and offset
   (the description is only the symbolic name and is not used). Status: 0 no error, ADM_NOFILE
   for a file that cannot be read, ADM_NOVALUE for a value that is missing or not of the type. */
#define _GNU_SOURCE
#include <locale.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#if defined(__i386__)
#define ADMCALL __attribute__((stdcall))
#else
#define ADMCALL
#endif

#define ADM_NOERROR 0
#define ADM_NOFILE 1
#define ADM_NOVALUE 2

typedef struct { int32_t dsc, offset; char *text; } AdmValue;

static AdmValue *values;
static int count;

static void clear_values(void)
{
	for (int i = 0; i < count; i++)
		free(values[i].text);
	free(values);
	values = NULL;
	count = 0;
}

static const char *find_value(int32_t dsc, int32_t offset)
{
	for (int i = 0; i < count; i++)
		if (values[i].dsc == dsc && values[i].offset == offset)
			return values[i].text;
	return NULL;
}

void ADMCALL ADM_DLL_BUILD(int32_t *build)
{
	*build = 33;
}

int32_t ADMCALL ADM_READ_TABFILE(const char *fileName, int32_t stringLength)
{
	char name[4096], line[4096];
	int n = stringLength < (int)sizeof(name) - 1 ? stringLength : (int)sizeof(name) - 1;
	memcpy(name, fileName, n);
	name[n] = '\0';
	clear_values();
	FILE *f = fopen(name, "r");
	if (f == NULL)
		return ADM_NOFILE;
	while (fgets(line, sizeof(line), f) != NULL)
	{
		char *end, *text;
		long dsc = strtol(line, &end, 10);
		if (end == line || *end != '\t')
			continue;
		long offset = strtol(end + 1, &text, 10);
		if (text == end + 1 || *text != '\t')
			continue;
		text++;
		text[strcspn(text, "\r\n")] = '\0';
		values = realloc(values, (count + 1) * sizeof(AdmValue));
		values[count].dsc = (int32_t)dsc;
		values[count].offset = (int32_t)offset;
		values[count].text = strdup(text);
		count++;
	}
	fclose(f);
	return ADM_NOERROR;
}

int32_t ADMCALL ADM_STRFUN(int32_t admPointer, const char *description, int32_t descriptionLength,
	int32_t offsetPointer, char *string, int32_t stringLength)
{
	const char *text = find_value(admPointer, offsetPointer);
	if (text == NULL)
		return ADM_NOVALUE;
	/* The buffer is reused: the value is copied and blank-padded to its length, with no NUL. */
	int n = (int)strlen(text);
	if (n > stringLength)
		n = stringLength;
	memcpy(string, text, n);
	memset(string + n, ' ', stringLength - n);
	return ADM_NOERROR;
}

static int32_t read_integer(int32_t admPointer, int32_t offsetPointer, int32_t *result)
{
	const char *text = find_value(admPointer, offsetPointer);
	char *end;
	if (text == NULL)
		return ADM_NOVALUE;
	long v = strtol(text, &end, 10);
	if (end == text)
		return ADM_NOVALUE;
	*result = (int32_t)v;
	return ADM_NOERROR;
}

int32_t ADMCALL ADM_INTFUN(int32_t admPointer, const char *description, int32_t descriptionLength,
	int32_t offsetPointer, int32_t *admInt)
{
	return read_integer(admPointer, offsetPointer, admInt);
}

int32_t ADMCALL ADM_RELFUN(int32_t admPointer, const char *description, int32_t descriptionLength,
	int32_t offsetPointer, double *admReal)
{
	const char *text = find_value(admPointer, offsetPointer);
	char *end;
	if (text == NULL)
		return ADM_NOVALUE;
	static locale_t c_locale;
	if (c_locale == 0)
		c_locale = newlocale(LC_NUMERIC_MASK, "C", 0);
	double v = strtod_l(text, &end, c_locale); /* '.' whatever the process locale */
	if (end == text)
		return ADM_NOVALUE;
	*admReal = v;
	return ADM_NOERROR;
}

int32_t ADMCALL ADM_DPFUN(int32_t admPointer, const char *description, int32_t descriptionLength,
	int32_t offsetPointer, int32_t *admDP)
{
	return read_integer(admPointer, offsetPointer, admDP);
}
