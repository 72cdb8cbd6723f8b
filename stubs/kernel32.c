/* Stand-in for kernel32.dll GetShortPathNameW / GetShortPathNameA (Windows), which
   DDJContents.Content calls through [DllImport("kernel32.dll")] to get 8.3 short paths.
   Mono loads this libkernel32.so instead. It gives back the long path unchanged, as Windows
   does on a volume that has no short names: the return value is the length copied without
   the terminator, or the buffer size needed (with the terminator) when the buffer is too small. */
#include <stdint.h>
#include <string.h>

unsigned int GetShortPathNameA(const char *lpszLongPath, char *lpszShortPath, unsigned int cchBuffer)
{
	size_t len;
	if (lpszLongPath == 0) return 0;
	len = strlen(lpszLongPath);
	if (lpszShortPath == 0 || cchBuffer <= len) return (unsigned int)(len + 1);
	memcpy(lpszShortPath, lpszLongPath, len + 1);
	return (unsigned int)len;
}

unsigned int GetShortPathNameW(const uint16_t *lpszLongPath, uint16_t *lpszShortPath, unsigned int cchBuffer)
{
	size_t len = 0;
	if (lpszLongPath == 0) return 0;
	while (lpszLongPath[len] != 0) len++;
	if (lpszShortPath == 0 || cchBuffer <= len) return (unsigned int)(len + 1);
	memcpy(lpszShortPath, lpszLongPath, (len + 1) * sizeof(uint16_t));
	return (unsigned int)len;
}
