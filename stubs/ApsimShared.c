/* A plain stand-in for the host program's native ApsimShared library, written from Module1's calls.
   It reads the simulation's components from components.txt in the current folder: one a line,
   "<name> <type>", where a child's name is its parent's name, a dot and its own. */
#include <stdio.h>
#include <string.h>

/* Reads the next component's name and type; returns 0 at the end of the file. */
static int nextComponent(FILE *file, char *name, char *type)
{
	char line[1024];
	while (fgets(line, sizeof line, file))
	{
		*type = 0;
		if (sscanf(line, "%511s %511s", name, type) >= 1)
			return 1;
	}
	return 0;
}

void getComponentType(const char *name, char *type)
{
	char componentName[512], componentType[512];
	FILE *file = fopen("components.txt", "r");
	*type = 0;
	if (!file)
		return;
	while (nextComponent(file, componentName, componentType))
		if (strcmp(componentName, name) == 0)
		{
			strcpy(type, componentType);
			break;
		}
	fclose(file);
}

/* Writes the full names of the direct children, comma-separated in file order. */
void getChildren(const char *name, char *children)
{
	char componentName[512], componentType[512];
	size_t length = strlen(name);
	FILE *file = fopen("components.txt", "r");
	*children = 0;
	if (!file)
		return;
	while (nextComponent(file, componentName, componentType))
		if (strncmp(componentName, name, length) == 0 && componentName[length] == '.'
			&& !strchr(componentName + length + 1, '.'))
		{
			if (*children)
				strcat(children, ",");
			strcat(children, componentName);
		}
	fclose(file);
}
