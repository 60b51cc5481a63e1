/*
 * Stand-in for Windows CE's toolhelp.dll and coredll.dll, the phone's operating system, with only
 * the functions ObneZo imports and calls. The build compiles it into libtoolhelp.so and
 * libcoredll.so beside ObneZo.exe, where Mono finds them.
 * Processes are those of /proc; a process handle is its process id. There are no windows: the
 * foreground window is a handle that SetForegroundWindow keeps, the desktop's at first. An icon is
 * a blank libgdiplus bitmap, which is what an icon handle is under Mono.
 */
#include <dirent.h>
#include <dlfcn.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define INVALID_HANDLE_VALUE ((intptr_t)-1)
#define SNAPSHOT_HANDLE ((intptr_t)1)
#define DESKTOP_WINDOW ((intptr_t)0x10010)
#define PE_PROCESS_ID 8
#define PE_EXE_FILE 36
#define PE_MAX_PATH 260
#define ICON_SIZE 24
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

static DIR *walk;
static intptr_t foreground = DESKTOP_WINDOW;

intptr_t CreateToolhelp32Snapshot(unsigned flags, unsigned processId)
{
	if (walk != NULL)
		closedir(walk);
	walk = opendir("/proc");
	return walk != NULL ? SNAPSHOT_HANDLE : INVALID_HANDLE_VALUE;
}

int CloseToolhelp32Snapshot(intptr_t handle)
{
	if (walk != NULL)
		closedir(walk);
	walk = NULL;
	return 1;
}

/* Fills the entry with the next process of the walk: its id and its name as UTF-16LE. */
int Process32Next(intptr_t handle, unsigned char *pe)
{
	struct dirent *entry;
	char path[64], name[PE_MAX_PATH];
	FILE *f;
	int i;

	while (walk != NULL && (entry = readdir(walk)) != NULL) {
		char *end;
		unsigned pid = (unsigned)strtoul(entry->d_name, &end, 10);
		if (*end != '\0' || pid == 0)
			continue;
		snprintf(path, sizeof path, "/proc/%u/comm", pid);
		f = fopen(path, "r");
		if (f == NULL)
			continue;
		if (fgets(name, sizeof name, f) == NULL)
			name[0] = '\0';
		fclose(f);
		name[strcspn(name, "\n")] = '\0';

		memcpy(pe + PE_PROCESS_ID, &pid, 4);
		memset(pe + PE_EXE_FILE, 0, PE_MAX_PATH * 2);
		for (i = 0; name[i] != '\0' && i < PE_MAX_PATH - 1; i++)
			pe[PE_EXE_FILE + i * 2] = (unsigned char)name[i];
		return 1;
	}
	return 0;
}

int Process32First(intptr_t handle, unsigned char *pe)
{
	if (walk == NULL)
		return 0;
	rewinddir(walk);
	return Process32Next(handle, pe);
}

intptr_t OpenProcess(int flags, int inherit, int processId)
{
	return processId;
}

int TerminateProcess(intptr_t process, unsigned exitCode)
{
	return kill((pid_t)process, SIGKILL) == 0;
}

int CloseHandle(intptr_t handle)
{
	return 1;
}

int SetForegroundWindow(intptr_t window)
{
	foreground = window;
	return 1;
}

intptr_t GetForegroundWindow(void)
{
	return foreground;
}

intptr_t GetDesktopWindow(void)
{
	return DESKTOP_WINDOW;
}

/* The program path of the process whose id is given as the module. */
int GetModuleFileName(intptr_t module, char *buffer, int size)
{
	char path[64];
	ssize_t length;

	snprintf(path, sizeof path, "/proc/%ld/exe", (long)module);
	length = readlink(path, buffer, size - 1);
	if (length < 0)
		length = 0;
	buffer[length] = '\0';
	return (int)length;
}

static void *gdiplus(const char *function)
{
	void *library = dlopen("libgdiplus.so.0", RTLD_NOW);
	return library != NULL ? dlsym(library, function) : NULL;
}

/* Puts a blank icon into the first field of SHFILEINFO, hIcon. */
intptr_t SHGetFileInfo(const char *path, int attributes, void *info, unsigned size, unsigned flags)
{
	int (*createBitmap)(int, int, int, int, void *, void **) = gdiplus("GdipCreateBitmapFromScan0");
	void *icon = NULL;

	memset(info, 0, size);
	if (createBitmap == NULL || createBitmap(ICON_SIZE, ICON_SIZE, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &icon) != 0)
		return 0;
	memcpy(info, &icon, sizeof icon);
	return 1;
}

int DestroyIcon(intptr_t icon)
{
	int (*disposeImage)(void *) = gdiplus("GdipDisposeImage");
	return disposeImage != NULL && disposeImage((void *)icon) == 0;
}
