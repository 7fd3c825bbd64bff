/* A stand-in for the host program's native message library, ComponentInterface2, written from
   Module1's calls. messageData is the address of a cursor into the message buffer; each call reads
   or writes one value at the cursor and moves it past that value. A double takes 8 bytes, a single
   4, an int 4, a bool 1, a string a 4-byte length and its characters. Nothing is converted. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static void put(char **cursor, const void *data, size_t size)
{
	memcpy(*cursor, data, size);
	*cursor += size;
}

static void get(char **cursor, void *data, size_t size)
{
	memcpy(data, *cursor, size);
	*cursor += size;
}

#define SCALAR(Name, Type) \
	void CIPack##Name(char **messageData, Type Data) { put(messageData, &Data, sizeof(Type)); } \
	unsigned CIMemorySize##Name(Type Data) { return sizeof(Type); } \
	void CIUnPack##Name##WithConverter(char **messageData, Type *Data) { get(messageData, Data, sizeof(Type)); }

#define ARRAY(Name, Type) \
	void CIUnPack##Name##ArrayWithConverter(char **messageData, Type *Data, int *numValues) \
	{ \
		get(messageData, numValues, sizeof(int)); \
		get(messageData, Data, *numValues * sizeof(Type)); \
	}

SCALAR(Double, double)
SCALAR(Single, float)
SCALAR(Int, int)
ARRAY(Double, double)
ARRAY(Single, float)
ARRAY(Int, int)

/* A bool arrives as a 4-byte Win32 BOOL and is stored in one byte. */
void CIPackBool(char **messageData, int Data)
{
	char value = Data != 0;
	put(messageData, &value, 1);
}

unsigned CIMemorySizeBool(int Data)
{
	return 1;
}

void CIUnPackBoolWithConverter(char **messageData, int *Data)
{
	char value;
	get(messageData, &value, 1);
	*Data = value;
}

void CIPackString(char **messageData, const char *Data)
{
	int length = (int)strlen(Data);
	put(messageData, &length, sizeof(int));
	put(messageData, Data, length);
}

unsigned CIMemorySizeString(const char *Data)
{
	return sizeof(int) + (unsigned)strlen(Data);
}

/* Writes the string at the cursor, NUL-terminated, into Data. */
void CIUnPackStringWithConverter(char **messageData, char *Data)
{
	int length;
	get(messageData, &length, sizeof(int));
	get(messageData, Data, length);
	Data[length] = 0;
}

/* Writes the items as one comma-separated text, wrapping in quotes each item that holds a comma. */
void CIUnPackStringArrayWithConverter(char **messageData, char *Data)
{
	int count, length;
	get(messageData, &count, sizeof(int));
	*Data = 0;
	for (int i = 0; i < count; i++)
	{
		memcpy(&length, *messageData, sizeof(int)); /* the item's length, ahead of its characters */
		char *item = malloc(length + 1);
		if (i > 0)
			*Data++ = ',';
		CIUnPackStringWithConverter(messageData, item);
		Data += sprintf(Data, strchr(item, ',') ? "\"%s\"" : "%s", item);
		free(item);
	}
}
