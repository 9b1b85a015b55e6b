/* Stand-in for Windows' user32.dll, which Mono does not have: the members that cmdsbs.exe and the
   manager stand-in call. Built as libuser32.so, where Mono looks for "user32.dll". */
#include <stdint.h>

typedef intptr_t (*wndproc)(intptr_t hWnd, int msg, intptr_t wParam, intptr_t lParam);

static struct { intptr_t hWnd; wndproc proc; } windows[64];
static int count;

/* The same number in 0xC000-0xFFFF for the same string, in every process. */
int RegisterWindowMessage(const uint16_t *str)
{
	uint32_t hash = 2166136261u;
	for (; *str; str++)
		hash = (hash ^ *str) * 16777619u;
	return 0xC000 + hash % 0x4000;
}

/* Only index -4 (GWLP_WNDPROC) is kept: it sets the window procedure of hWnd. */
intptr_t SetWindowLongPtr(intptr_t hWnd, int index, wndproc proc)
{
	if (index == -4 && count < 64)
	{
		windows[count].hWnd = hWnd;
		windows[count++].proc = proc;
	}
	return 0;
}

int SendNotifyMessage(intptr_t hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
	for (int i = count - 1; i >= 0; i--)
		if (windows[i].hWnd == hWnd)
		{
			windows[i].proc(hWnd, msg, wParam, lParam);
			return 1;
		}
	return 0;
}
