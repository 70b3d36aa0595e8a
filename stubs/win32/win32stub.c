/*
 * Stand-in for the Windows API (user32, kernel32, gdi32, avifil32) under Mono on Linux.
 * It holds only the functions that the DDP parts call through P/Invoke (no shell32 function is
 * called) and lets that code run:
 * each function returns a neutral value (no window found, nothing changed, 0) or success
 * where the caller needs it. It pretends to no more: no hook is real and no message is sent.
 * GetKeyState answers from the X display's keyboard (Shift, Ctrl, Alt); a window's placement,
 * moves, parent and visibility, and the messages posted to it, go to its WinForms control.
 */
#define _GNU_SOURCE /* RTLD_DEFAULT */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <dlfcn.h>

typedef void *HANDLE;
typedef int32_t BOOL;
typedef uint32_t UINT;
typedef intptr_t LPARAM;
typedef uintptr_t WPARAM;
typedef intptr_t LRESULT;

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t x, y; } POINT;
typedef struct {
	UINT length;
	UINT flags;
	UINT showCmd;
	POINT ptMinPosition;
	POINT ptMaxPosition;
	RECT rcNormalPosition;
} WINDOWPLACEMENT;

/* ---- user32: windows ---- */

/* No windows exist, so the enumeration ends at once without calling back. */
BOOL EnumWindows(void *callback, LPARAM lParam) { (void)callback; (void)lParam; return 1; }

HANDLE GetWindow(HANDLE hWnd, UINT command) { (void)hWnd; (void)command; return 0; }
HANDLE GetDesktopWindow(void) { return 0; }
HANDLE GetForegroundWindow(void) { return 0; }
HANDLE GetFocus(void) { return 0; }
HANDLE SetFocus(HANDLE hWnd) { (void)hWnd; return 0; }
BOOL SetForegroundWindow(HANDLE hWnd) { (void)hWnd; return 0; }
/* Windows count as enabled, so that the keystroke manager handles the keys of the frame. */
BOOL IsWindowEnabled(HANDLE hWnd) { (void)hWnd; return 1; }
BOOL ShowWindow(HANDLE hWnd, int32_t command) { (void)hWnd; (void)command; return 0; }

int32_t GetWindowLong(HANDLE hWnd, int32_t index) { (void)hWnd; (void)index; return 0; }
int32_t GetWindowLongA(HANDLE hWnd, int32_t index) { (void)hWnd; (void)index; return 0; }
int32_t GetWindowLongW(HANDLE hWnd, int32_t index) { (void)hWnd; (void)index; return 0; }
int32_t SetWindowLong(HANDLE hWnd, int32_t index, int32_t value) { (void)hWnd; (void)index; (void)value; return 0; }
int32_t SetWindowLongA(HANDLE hWnd, int32_t index, int32_t value) { (void)hWnd; (void)index; (void)value; return 0; }
int32_t SetWindowLongW(HANDLE hWnd, int32_t index, int32_t value) { (void)hWnd; (void)index; (void)value; return 0; }

BOOL InvalidateRect(HANDLE hWnd, const RECT *rect, BOOL erase) { (void)hWnd; (void)rect; (void)erase; return 1; }
BOOL ValidateRect(HANDLE hWnd, const RECT *rect) { (void)hWnd; (void)rect; return 1; }

/* ---- user32: messages ---- */

LRESULT SendMessage(HANDLE hWnd, UINT msg, WPARAM wParam, LPARAM lParam) { (void)hWnd; (void)msg; (void)wParam; (void)lParam; return 0; }
LRESULT SendMessageA(HANDLE hWnd, UINT msg, WPARAM wParam, LPARAM lParam) { return SendMessage(hWnd, msg, wParam, lParam); }
LRESULT SendMessageW(HANDLE hWnd, UINT msg, WPARAM wParam, LPARAM lParam) { return SendMessage(hWnd, msg, wParam, lParam); }

/* Each distinct name gets its own number in the range Windows uses for registered messages. */
static char registeredNames[64][128];
static UINT registeredCount;
static UINT RegisterName(const char *name)
{
	UINT i;
	if (name == 0)
		return 0;
	for (i = 0; i < registeredCount; i++)
		if (strcmp(registeredNames[i], name) == 0)
			return 0xC000 + i;
	if (registeredCount == 64)
		return 0;
	strncpy(registeredNames[registeredCount], name, 127);
	return 0xC000 + registeredCount++;
}
UINT RegisterWindowMessage(const char *name) { return RegisterName(name); }
UINT RegisterWindowMessageA(const char *name) { return RegisterName(name); }
UINT RegisterWindowMessageW(const uint16_t *name)
{
	char narrow[128];
	int i = 0;
	if (name == 0)
		return 0;
	for (; name[i] != 0 && i < 127; i++)
		narrow[i] = (char)name[i];
	narrow[i] = 0;
	return RegisterName(narrow);
}

/*
 * The placement and moving of a window are handed to the control behind the handle, in the Mono
 * runtime that hosts this library: System.Windows.Forms.Control.FromHandle, then its Bounds
 * (a form's RestoreBounds while it is minimized or maximized), WindowState and SetBounds, so
 * that WinForms keeps the window's real place and size. A handle of no control, or no Mono
 * runtime, makes the call fail and the callers keep their own values.
 */
typedef void *(*MonoImageLoadedFunction)(const char *name);
typedef void *(*MonoClassFromNameFunction)(void *image, const char *space, const char *name);
typedef void *(*MonoMethodFromNameFunction)(void *monoClass, const char *name, int parameterCount);
typedef void *(*MonoRuntimeInvokeFunction)(void *method, void *target, void **parameters, void **exception);
typedef void *(*MonoObjectIsInstanceFunction)(void *target, void *monoClass);
typedef void *(*MonoObjectUnboxFunction)(void *boxed);

static void *FormsClass(const char *className)
{
	MonoImageLoadedFunction imageLoaded = (MonoImageLoadedFunction)dlsym(RTLD_DEFAULT, "mono_image_loaded");
	MonoClassFromNameFunction classFromName = (MonoClassFromNameFunction)dlsym(RTLD_DEFAULT, "mono_class_from_name");
	void *image = imageLoaded != 0 && classFromName != 0 ? imageLoaded("System.Windows.Forms") : 0;
	return image != 0 ? classFromName(image, "System.Windows.Forms", className) : 0;
}

/* Calls a member of a class; *failed is set when it is missing or throws. */
static void *InvokeIn(void *monoClass, const char *methodName, int parameterCount, void *target, void **parameters, int *failed)
{
	MonoMethodFromNameFunction methodFromName = (MonoMethodFromNameFunction)dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
	MonoRuntimeInvokeFunction runtimeInvoke = (MonoRuntimeInvokeFunction)dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
	void *method, *exception = 0, *result;
	method = monoClass != 0 && methodFromName != 0 && runtimeInvoke != 0 ? methodFromName(monoClass, methodName, parameterCount) : 0;
	result = method != 0 ? runtimeInvoke(method, target, parameters, &exception) : 0;
	*failed = method == 0 || exception != 0;
	return *failed ? 0 : result;
}

/* Calls a member of a System.Windows.Forms class. */
static void *Invoke(const char *className, const char *methodName, int parameterCount, void *target, void **parameters, int *failed)
{
	return InvokeIn(FormsClass(className), methodName, parameterCount, target, parameters, failed);
}

static void *Unboxed(void *boxed)
{
	MonoObjectUnboxFunction unbox = (MonoObjectUnboxFunction)dlsym(RTLD_DEFAULT, "mono_object_unbox");
	return boxed != 0 && unbox != 0 ? unbox(boxed) : 0;
}

static void *ControlFromHandle(HANDLE hWnd)
{
	void *parameters[1];
	int failed;
	parameters[0] = &hWnd;
	return hWnd != 0 ? Invoke("Control", "FromHandle", 1, 0, parameters, &failed) : 0;
}

static int IsForm(void *control)
{
	MonoObjectIsInstanceFunction isInstance = (MonoObjectIsInstanceFunction)dlsym(RTLD_DEFAULT, "mono_object_isinst");
	void *formClass = FormsClass("Form");
	return control != 0 && formClass != 0 && isInstance != 0 && isInstance(control, formClass) != 0;
}

BOOL MoveWindow(HANDLE hWnd, int32_t x, int32_t y, int32_t width, int32_t height, BOOL repaint)
{
	void *control = ControlFromHandle(hWnd), *parameters[4];
	int failed = 1;
	(void)repaint;
	parameters[0] = &x; parameters[1] = &y; parameters[2] = &width; parameters[3] = &height;
	if (control != 0)
		Invoke("Control", "SetBounds", 4, control, parameters, &failed);
	return !failed;
}

BOOL GetWindowPlacement(HANDLE hWnd, WINDOWPLACEMENT *placement)
{
	void *control = ControlFromHandle(hWnd);
	int failed = 0;
	int32_t *boxedState = IsForm(control) ? (int32_t *)Unboxed(Invoke("Form", "get_WindowState", 0, control, 0, &failed)) : 0;
	int32_t state = boxedState != 0 ? *boxedState : 0; /* Normal, Minimized, Maximized */
	int32_t *bounds; /* System.Drawing.Rectangle: x, y, width, height */
	if (control == 0 || placement == 0)
		return 0;
	if (state != 0) /* minimized or maximized: the bounds it returns to */
		bounds = (int32_t *)Unboxed(Invoke("Form", "get_RestoreBounds", 0, control, 0, &failed));
	else
		bounds = (int32_t *)Unboxed(Invoke("Control", "get_Bounds", 0, control, 0, &failed));
	if (bounds == 0)
		return 0;
	placement->flags = 0;
	placement->showCmd = state == 0 ? 1 : state == 1 ? 2 : 3; /* SW_SHOWNORMAL, SW_SHOWMINIMIZED, SW_SHOWMAXIMIZED */
	memset(&placement->ptMinPosition, 0, 2 * sizeof(POINT));
	placement->rcNormalPosition.left = bounds[0];
	placement->rcNormalPosition.top = bounds[1];
	placement->rcNormalPosition.right = bounds[0] + bounds[2];
	placement->rcNormalPosition.bottom = bounds[1] + bounds[3];
	return 1;
}

/* The parent (0 for a top-level window) and the visibility (its own and its parents') of the control. */
HANDLE GetParent(HANDLE hWnd)
{
	void *control = ControlFromHandle(hWnd), *parent;
	HANDLE *handle;
	int failed;
	parent = control != 0 ? Invoke("Control", "get_Parent", 0, control, 0, &failed) : 0;
	handle = parent != 0 ? (HANDLE *)Unboxed(Invoke("Control", "get_Handle", 0, parent, 0, &failed)) : 0;
	return handle != 0 ? *handle : 0;
}

BOOL IsWindowVisible(HANDLE hWnd)
{
	void *control = ControlFromHandle(hWnd);
	int failed;
	uint8_t *visible = control != 0 ? (uint8_t *)Unboxed(Invoke("Control", "get_Visible", 0, control, 0, &failed)) : 0;
	return visible != 0 && *visible;
}

/*
 * A posted message waits until the messages before it are handled. WM_SETFOCUS gives the control
 * the focus (Control.Focus): its handle waits here, and Control.BeginInvoke runs DeliverFocus (a
 * MethodInvoker made of it by Marshal.GetDelegateForFunctionPointer), which takes the first one.
 * Any other message goes to the message queue of WinForms (its internal XplatUI.PostMessage),
 * whose loop handles it as one the window got from the system.
 */
#define WM_SETFOCUS 0x0007
typedef void *(*MonoGetCorlibFunction)(void);
typedef void *(*MonoDomainGetFunction)(void);
typedef void *(*MonoClassGetTypeFunction)(void *monoClass);
typedef void *(*MonoTypeGetObjectFunction)(void *domain, void *type);

static HANDLE focusQueue[64];
static UINT focusFirst, focusCount;

static void DeliverFocus(void)
{
	void *control = ControlFromHandle(focusQueue[focusFirst]);
	int failed;
	focusFirst = (focusFirst + 1) % 64;
	focusCount--;
	if (control != 0)
		Invoke("Control", "Focus", 0, control, 0, &failed);
}

static void *DeliverFocusDelegate(void)
{
	MonoGetCorlibFunction getCorlib = (MonoGetCorlibFunction)dlsym(RTLD_DEFAULT, "mono_get_corlib");
	MonoClassFromNameFunction classFromName = (MonoClassFromNameFunction)dlsym(RTLD_DEFAULT, "mono_class_from_name");
	MonoDomainGetFunction domainGet = (MonoDomainGetFunction)dlsym(RTLD_DEFAULT, "mono_domain_get");
	MonoClassGetTypeFunction classGetType = (MonoClassGetTypeFunction)dlsym(RTLD_DEFAULT, "mono_class_get_type");
	MonoTypeGetObjectFunction typeGetObject = (MonoTypeGetObjectFunction)dlsym(RTLD_DEFAULT, "mono_type_get_object");
	void *invokerClass = FormsClass("MethodInvoker"), *function = (void *)DeliverFocus, *parameters[2];
	int failed;
	if (getCorlib == 0 || classFromName == 0 || domainGet == 0 || classGetType == 0 || typeGetObject == 0 || invokerClass == 0)
		return 0;
	parameters[0] = &function;
	parameters[1] = typeGetObject(domainGet(), classGetType(invokerClass));
	return InvokeIn(classFromName(getCorlib(), "System.Runtime.InteropServices", "Marshal"), "GetDelegateForFunctionPointer", 2, 0, parameters, &failed);
}

BOOL PostMessage(HANDLE hWnd, UINT msg, WPARAM wParam, LPARAM lParam)
{
	void *control = ControlFromHandle(hWnd), *parameters[4];
	uint8_t *posted;
	int failed = 1;
	if (control == 0)
		return 0;
	if (msg != WM_SETFOCUS)
	{
		parameters[0] = &hWnd; parameters[1] = &msg; parameters[2] = &wParam; parameters[3] = &lParam;
		posted = (uint8_t *)Unboxed(Invoke("XplatUI", "PostMessage", 4, 0, parameters, &failed));
		return posted != 0 && *posted;
	}
	if (focusCount == 64)
		return 0;
	focusQueue[(focusFirst + focusCount++) % 64] = hWnd;
	parameters[0] = DeliverFocusDelegate();
	if (parameters[0] != 0)
		Invoke("Control", "BeginInvoke", 1, control, parameters, &failed);
	if (failed)
		focusCount--;
	return !failed;
}
BOOL PostMessageA(HANDLE hWnd, UINT msg, WPARAM wParam, LPARAM lParam) { return PostMessage(hWnd, msg, wParam, lParam); }
BOOL PostMessageW(HANDLE hWnd, UINT msg, WPARAM wParam, LPARAM lParam) { return PostMessage(hWnd, msg, wParam, lParam); }

/* Only a normal placement is applied, as MoveWindow does; other states are left to the caller. */
BOOL SetWindowPlacement(HANDLE hWnd, const WINDOWPLACEMENT *placement)
{
	const RECT *rect = placement != 0 ? &placement->rcNormalPosition : 0;
	if (rect == 0 || placement->showCmd != 1)
		return 0;
	return MoveWindow(hWnd, rect->left, rect->top, rect->right - rect->left, rect->bottom - rect->top, 1);
}

/* ---- user32: keyboard, hooks, system ---- */

/*
 * Shift, Ctrl and Alt (left, right or either) read from the keyboard state of the X display that
 * $DISPLAY names, so that shortcuts with modifier keys fire as the user presses them; libX11 is
 * opened at run time. The high-order bit is set while the key is held; other keys, and any key
 * when no display can be opened, report 0.
 */
typedef void *(*XOpenDisplayFunction)(const char *name);
typedef int (*XQueryKeymapFunction)(void *display, char keys[32]);
typedef uint8_t (*XKeysymToKeycodeFunction)(void *display, unsigned long keysym);

static void *x11Display;
static XQueryKeymapFunction xQueryKeymap;
static XKeysymToKeycodeFunction xKeysymToKeycode;

static int OpenDisplay(void)
{
	static int tried;
	if (!tried)
	{
		void *library;
		tried = 1;
		library = dlopen("libX11.so.6", RTLD_LAZY);
		if (library != 0)
		{
			XOpenDisplayFunction xOpenDisplay = (XOpenDisplayFunction)dlsym(library, "XOpenDisplay");
			xQueryKeymap = (XQueryKeymapFunction)dlsym(library, "XQueryKeymap");
			xKeysymToKeycode = (XKeysymToKeycodeFunction)dlsym(library, "XKeysymToKeycode");
			if (xOpenDisplay != 0 && xQueryKeymap != 0 && xKeysymToKeycode != 0)
				x11Display = xOpenDisplay(0);
		}
	}
	return x11Display != 0;
}

static int KeysymHeld(const char keys[32], unsigned long keysym)
{
	uint8_t keycode = xKeysymToKeycode(x11Display, keysym);
	return keycode != 0 && (keys[keycode / 8] & (1 << (keycode % 8))) != 0;
}

int16_t GetKeyState(int32_t virtualKey)
{
	/* X keysyms: Shift_L/R 0xffe1/2, Control_L/R 0xffe3/4, Alt_L/R 0xffe9/a */
	unsigned long left, right;
	char keys[32];
	int held = 0;
	switch (virtualKey)
	{
	case 0x10: case 0xA0: case 0xA1: left = 0xffe1; right = 0xffe2; break; /* VK_SHIFT, VK_LSHIFT, VK_RSHIFT */
	case 0x11: case 0xA2: case 0xA3: left = 0xffe3; right = 0xffe4; break; /* VK_CONTROL, VK_LCONTROL, VK_RCONTROL */
	case 0x12: case 0xA4: case 0xA5: left = 0xffe9; right = 0xffea; break; /* VK_MENU, VK_LMENU, VK_RMENU */
	default: return 0;
	}
	if (!OpenDisplay())
		return 0;
	xQueryKeymap(x11Display, keys);
	if (virtualKey != 0xA1 && virtualKey != 0xA3 && virtualKey != 0xA5)
		held |= KeysymHeld(keys, left);
	if (virtualKey != 0xA0 && virtualKey != 0xA2 && virtualKey != 0xA4)
		held |= KeysymHeld(keys, right);
	return held ? (int16_t)0x8000 : 0;
}

/* No hook is installed: callers see the failure value 0 and keep running without it. */
HANDLE SetWindowsHookEx(int32_t hookType, void *callback, HANDLE module, UINT threadId) { (void)hookType; (void)callback; (void)module; (void)threadId; return 0; }
HANDLE SetWindowsHookExA(int32_t hookType, void *callback, HANDLE module, UINT threadId) { return SetWindowsHookEx(hookType, callback, module, threadId); }
HANDLE SetWindowsHookExW(int32_t hookType, void *callback, HANDLE module, UINT threadId) { return SetWindowsHookEx(hookType, callback, module, threadId); }
BOOL UnhookWindowsHookEx(HANDLE hook) { (void)hook; return 1; }
LRESULT CallNextHookEx(HANDLE hook, int32_t code, WPARAM wParam, LPARAM lParam) { (void)hook; (void)code; (void)wParam; (void)lParam; return 0; }

/* Reports that no screen saver runs (the only query the callers make). */
BOOL SystemParametersInfo(UINT action, UINT param, void *value, UINT winIni)
{
	(void)action; (void)param; (void)winIni;
	if (value != 0)
		*(int32_t *)value = 0;
	return 1;
}
BOOL SystemParametersInfoA(UINT action, UINT param, void *value, UINT winIni) { return SystemParametersInfo(action, param, value, winIni); }
BOOL SystemParametersInfoW(UINT action, UINT param, void *value, UINT winIni) { return SystemParametersInfo(action, param, value, winIni); }

/* ---- user32 / gdi32: drawing ---- */

int32_t DrawText(HANDLE hdc, const void *text, int32_t count, RECT *rect, UINT format) { (void)hdc; (void)text; (void)count; (void)rect; (void)format; return 0; }
int32_t DrawTextA(HANDLE hdc, const void *text, int32_t count, RECT *rect, UINT format) { return DrawText(hdc, text, count, rect, format); }
int32_t DrawTextW(HANDLE hdc, const void *text, int32_t count, RECT *rect, UINT format) { return DrawText(hdc, text, count, rect, format); }
HANDLE SelectObject(HANDLE hdc, HANDLE object) { (void)hdc; (void)object; return 0; }
BOOL DeleteObject(HANDLE object) { (void)object; return 1; }
int32_t SetBkMode(HANDLE hdc, int32_t mode) { (void)hdc; (void)mode; return 1; }

/* ---- kernel32 ---- */

/* Milliseconds since an arbitrary start, as the Windows function gives them. */
UINT GetTickCount(void)
{
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	return (UINT)(now.tv_sec * 1000u + now.tv_nsec / 1000000u);
}
UINT GetCurrentThreadId(void) { return 0; }
HANDLE GetModuleHandle(const void *name) { (void)name; return 0; }
HANDLE GetModuleHandleA(const void *name) { (void)name; return 0; }
HANDLE GetModuleHandleW(const void *name) { (void)name; return 0; }
BOOL SetProcessWorkingSetSize(HANDLE process, intptr_t minimum, intptr_t maximum) { (void)process; (void)minimum; (void)maximum; return 1; }
HANDLE GetCurrentProcess(void) { return (HANDLE)(intptr_t)-1; }
UINT GetLastError(void) { return 0; }
BOOL CloseHandle(HANDLE handle) { (void)handle; return 1; }

/*
 * Named file mappings (shared memory) exist inside this process only: each name gets one zeroed
 * block, which every mapping of that name sees. Nothing is shared with other processes.
 */
typedef struct { char name[128]; void *memory; uint32_t size; } Mapping;
static Mapping mappings[64];
static UINT mappingCount;

static Mapping *FindMapping(const char *name)
{
	UINT i;
	for (i = 0; i < mappingCount; i++)
		if (strcmp(mappings[i].name, name) == 0)
			return &mappings[i];
	return 0;
}

static void Narrow(const uint16_t *wide, char *narrow)
{
	int i = 0;
	if (wide != 0)
		for (; wide[i] != 0 && i < 127; i++)
			narrow[i] = (char)wide[i];
	narrow[i] = 0;
}

static HANDLE CreateMapping(const char *name, uint32_t size)
{
	Mapping *mapping = FindMapping(name);
	if (mapping != 0)
		return mapping;
	if (mappingCount == 64 || size == 0)
		return 0;
	mapping = &mappings[mappingCount];
	mapping->memory = calloc(1, size);
	if (mapping->memory == 0)
		return 0;
	strncpy(mapping->name, name, 127);
	mapping->size = size;
	mappingCount++;
	return mapping;
}

HANDLE CreateFileMapping(HANDLE file, void *attributes, UINT protect, UINT sizeHigh, UINT sizeLow, const char *name)
{ (void)file; (void)attributes; (void)protect; (void)sizeHigh; return CreateMapping(name != 0 ? name : "", sizeLow); }
HANDLE CreateFileMappingA(HANDLE file, void *attributes, UINT protect, UINT sizeHigh, UINT sizeLow, const char *name)
{ return CreateFileMapping(file, attributes, protect, sizeHigh, sizeLow, name); }
HANDLE CreateFileMappingW(HANDLE file, void *attributes, UINT protect, UINT sizeHigh, UINT sizeLow, const uint16_t *name)
{ char narrow[128]; Narrow(name, narrow); return CreateFileMapping(file, attributes, protect, sizeHigh, sizeLow, narrow); }
HANDLE OpenFileMapping(UINT access, BOOL inherit, const char *name) { (void)access; (void)inherit; return name != 0 ? (HANDLE)FindMapping(name) : 0; }
HANDLE OpenFileMappingA(UINT access, BOOL inherit, const char *name) { return OpenFileMapping(access, inherit, name); }
HANDLE OpenFileMappingW(UINT access, BOOL inherit, const uint16_t *name) { char narrow[128]; Narrow(name, narrow); return OpenFileMapping(access, inherit, narrow); }
void *MapViewOfFile(HANDLE mapping, UINT access, UINT offsetHigh, UINT offsetLow, uintptr_t bytes)
{
	(void)access; (void)offsetHigh; (void)bytes;
	if (mapping == 0 || offsetLow >= ((Mapping *)mapping)->size)
		return 0;
	return (char *)((Mapping *)mapping)->memory + offsetLow;
}
BOOL UnmapViewOfFile(const void *address) { (void)address; return 1; }

/* ---- avifil32 (the progress bar's animation): no file opens, so no animation plays ---- */

#define AVIERR_FILEOPEN ((int32_t)0x80044069)
void AVIFileInit(void) { }
void AVIFileExit(void) { }
int32_t AVIFileOpen(HANDLE *file, const void *name, int32_t mode, void *handler)
{ (void)name; (void)mode; (void)handler; if (file != 0) *file = 0; return AVIERR_FILEOPEN; }
int32_t AVIFileOpenA(HANDLE *file, const void *name, int32_t mode, void *handler) { return AVIFileOpen(file, name, mode, handler); }
int32_t AVIFileOpenW(HANDLE *file, const void *name, int32_t mode, void *handler) { return AVIFileOpen(file, name, mode, handler); }
int32_t AVIFileGetStream(HANDLE file, HANDLE *stream, int32_t type, int32_t param)
{ (void)file; (void)type; (void)param; if (stream != 0) *stream = 0; return AVIERR_FILEOPEN; }
int32_t AVIStreamInfo(HANDLE stream, void *info, int32_t size) { (void)stream; (void)info; (void)size; return AVIERR_FILEOPEN; }
int32_t AVIStreamInfoA(HANDLE stream, void *info, int32_t size) { return AVIStreamInfo(stream, info, size); }
int32_t AVIStreamInfoW(HANDLE stream, void *info, int32_t size) { return AVIStreamInfo(stream, info, size); }
int32_t AVIStreamRelease(HANDLE stream) { (void)stream; return 0; }
int32_t AVIFileRelease(HANDLE file) { (void)file; return 0; }
int32_t AVIStreamGetFrameClose(HANDLE frame) { (void)frame; return 0; }
