/*
 * Windows API stand-in for Mono on Linux. NOT Windows: a plain native library that lets the
 * library's P/Invoke calls to user32.dll, dwmapi.dll and wininet.dll return instead of throwing.
 * The Mono dllmap in src/ControlsLibrary.dll.config sends those DLL names here.
 *
 * It answers as a window with no native scroll bars: GetScrollInfo fails and leaves the structure
 * as given, Get/SetScrollPos return 0, GetWindowLong returns 0, ShowScrollBar succeeds, SendMessage
 * and PostMessage are accepted and change nothing. The DWM calls succeed and do nothing
 * (DwmIsCompositionEnabled says false). InternetGetConnectedState says connected.
 */
#include <stdint.h>

typedef intptr_t HWND;

/* user32.dll */
int ShowScrollBar(HWND hwnd, int bar, int show) { return 1; }
int PostMessageA(HWND hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam) { return 1; }
int GetScrollInfo(HWND hwnd, int bar, void *info) { return 0; }
int SetScrollInfo(HWND hwnd, int bar, void *info, int redraw) { return 0; }
intptr_t SendMessage(HWND hwnd, unsigned int msg, intptr_t wparam, intptr_t lparam) { return 0; }
int SetScrollPos(HWND hwnd, int bar, int pos, int redraw) { return 0; }
int GetScrollPos(HWND hwnd, int bar) { return 0; }
int GetWindowLong(HWND hwnd, int index) { return 0; }

/* dwmapi.dll: S_OK, nothing changes */
int DwmExtendFrameIntoClientArea(HWND hwnd, void *margins) { return 0; }
intptr_t DwmSetWindowAttribute(HWND hwnd, int attribute, void *value, int size) { return 0; }
int DwmIsCompositionEnabled(int *enabled) { if (enabled) *enabled = 0; return 0; }

/* wininet.dll */
int InternetGetConnectedState(int *flags, int reserved) { if (flags) *flags = 0; return 1; }
