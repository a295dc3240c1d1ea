/*
 * Stand-in for the few Windows user32 / shcore / kernel32 functions that TWin32Api declares, so
 * the program runs under Mono on X11. It is not Windows: the build compiles this one file to
 * libuser32.so and copies it as libshcore.so and libkernel32.so beside the exe, where Mono looks
 * for DllImport("user32.dll") and the others.
 *
 * - SetWindowsHookEx (WH_KEYBOARD_LL, WH_MOUSE_LL): key press / release and pointer motion are
 *   read from the X server with the RECORD extension (libXtst) on this library's own thread and
 *   handed to the hook procedure as KBDLLHOOKSTRUCT (virtual-key code) or MSLLHOOKSTRUCT (root
 *   position). UnhookWindowsHookEx stops it once no hook is left.
 * - SetForegroundWindow keeps the handle, GetForegroundWindow gives it back.
 * - One monitor at 96 DPI; EnumDisplaySettings and GetSystemMetricsForDpi give the X screen's size.
 */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/XKBlib.h>
#include <X11/Xproto.h>
#include <X11/keysym.h>
#include <X11/extensions/record.h>

#define WH_KEYBOARD_LL 13
#define WH_MOUSE_LL 14
#define WM_KEYDOWN 0x0100
#define WM_KEYUP 0x0101
#define WM_MOUSEMOVE 0x0200

typedef intptr_t (*HOOKPROC)(int nCode, uintptr_t wParam, intptr_t lParam);

typedef struct { uint32_t vkCode, scanCode, flags, time; uintptr_t dwExtraInfo; } KBDLLHOOKSTRUCT;
typedef struct { int32_t x, y; uint32_t mouseData, flags, time; uintptr_t dwExtraInfo; } MSLLHOOKSTRUCT;
typedef struct { int32_t x, y; } POINT;

/* Win32 DEVMODEA, the same layout as TWin32Api.DEVMODE */
typedef struct {
    char dmDeviceName[32];
    short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    int dmFields, dmPositionX, dmPositionY, dmDisplayOrientation, dmDisplayFixedOutput;
    short dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
    char dmFormName[32];
    short dmLogPixels;
    int dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
    int dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2;
    int dmPanningWidth, dmPanningHeight;
} DEVMODEA;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static HOOKPROC keyboard_proc, mouse_proc;
static Display *ctrl_dpy;           /* used by the thread that hooks and unhooks */
static XRecordContext record_ctx;
static int recording;
static void *foreground;

/* X keysym -> Windows virtual-key code */
static uint32_t keysym_to_vk(KeySym ks)
{
    if (ks >= XK_a && ks <= XK_z) return (uint32_t)(ks - XK_a + 65);
    if (ks >= XK_A && ks <= XK_Z) return (uint32_t)(ks - XK_A + 65);
    if (ks >= XK_0 && ks <= XK_9) return (uint32_t)(ks - XK_0 + 48);
    switch (ks) {
    case XK_Control_L: return 162;
    case XK_Control_R: return 163;
    case XK_Shift_L: return 160;
    case XK_Shift_R: return 161;
    case XK_Alt_L: case XK_Meta_L: return 164;
    case XK_Alt_R: case XK_Meta_R: case XK_ISO_Level3_Shift: return 165;
    case XK_Super_L: return 91;
    case XK_Super_R: return 92;
    case XK_Escape: return 27;
    case XK_Return: return 13;
    case XK_space: return 32;
    case XK_Tab: return 9;
    case XK_BackSpace: return 8;
    default: return 255;    /* no virtual-key code of its own */
    }
}

struct record_thread_arg { Display *data_dpy, *lookup_dpy; };

static void record_callback(XPointer priv, XRecordInterceptData *d)
{
    struct record_thread_arg *arg = (struct record_thread_arg *)priv;
    if (d->category == XRecordFromServer && d->data_len > 0) {
        xEvent *ev = (xEvent *)d->data;
        int type = ev->u.u.type & 0x7f;
        pthread_mutex_lock(&lock);
        HOOKPROC kp = keyboard_proc, mp = mouse_proc;
        pthread_mutex_unlock(&lock);
        if ((type == KeyPress || type == KeyRelease) && kp) {
            KBDLLHOOKSTRUCT k = {0};
            k.vkCode = keysym_to_vk(XkbKeycodeToKeysym(arg->lookup_dpy, ev->u.u.detail, 0, 0));
            k.scanCode = ev->u.u.detail;
            k.time = ev->u.keyButtonPointer.time;
            kp(0, type == KeyPress ? WM_KEYDOWN : WM_KEYUP, (intptr_t)&k);
        } else if (type == MotionNotify && mp) {
            MSLLHOOKSTRUCT m = {0};
            m.x = ev->u.keyButtonPointer.rootX;
            m.y = ev->u.keyButtonPointer.rootY;
            m.time = ev->u.keyButtonPointer.time;
            mp(0, WM_MOUSEMOVE, (intptr_t)&m);
        }
    }
    XRecordFreeData(d);
}

static void *record_thread(void *p)
{
    struct record_thread_arg arg = *(struct record_thread_arg *)p;
    XRecordContext ctx = record_ctx;
    /* blocks until XRecordDisableContext */
    XRecordEnableContext(arg.data_dpy, ctx, record_callback, (XPointer)&arg);
    XCloseDisplay(arg.lookup_dpy);
    XCloseDisplay(arg.data_dpy);
    return NULL;
}

static int start_recording(void)
{
    static struct record_thread_arg arg;
    if (recording) return 1;
    if (!ctrl_dpy && !(ctrl_dpy = XOpenDisplay(NULL))) return 0;
    arg.data_dpy = XOpenDisplay(NULL);
    arg.lookup_dpy = XOpenDisplay(NULL);
    if (!arg.data_dpy || !arg.lookup_dpy) return 0;
    XRecordClientSpec clients = XRecordAllClients;
    XRecordRange *range = XRecordAllocRange();
    range->device_events.first = KeyPress;
    range->device_events.last = MotionNotify;
    record_ctx = XRecordCreateContext(ctrl_dpy, 0, &clients, 1, &range, 1);
    XFree(range);
    if (!record_ctx) return 0;
    XSync(ctrl_dpy, False);
    pthread_t th;
    if (pthread_create(&th, NULL, record_thread, &arg) != 0) return 0;
    pthread_detach(th);
    recording = 1;
    return 1;
}

static void stop_recording(void)
{
    if (!recording) return;
    XRecordDisableContext(ctrl_dpy, record_ctx);
    XSync(ctrl_dpy, False);
    recording = 0;
}

/* user32 */
void *SetWindowsHookEx(int idHook, HOOKPROC lpfn, void *hMod, uint32_t dwThreadId)
{
    (void)hMod; (void)dwThreadId;
    if (idHook != WH_KEYBOARD_LL && idHook != WH_MOUSE_LL) return NULL;
    pthread_mutex_lock(&lock);
    if (idHook == WH_KEYBOARD_LL) keyboard_proc = lpfn; else mouse_proc = lpfn;
    pthread_mutex_unlock(&lock);
    return start_recording() ? (void *)(intptr_t)idHook : NULL;
}

int UnhookWindowsHookEx(void *hhk)
{
    intptr_t id = (intptr_t)hhk;
    if (id != WH_KEYBOARD_LL && id != WH_MOUSE_LL) return 0;
    pthread_mutex_lock(&lock);
    if (id == WH_KEYBOARD_LL) keyboard_proc = NULL; else mouse_proc = NULL;
    int none = !keyboard_proc && !mouse_proc;
    pthread_mutex_unlock(&lock);
    if (none) stop_recording();
    return 1;
}

intptr_t CallNextHookEx(void *hhk, int nCode, uintptr_t wParam, intptr_t lParam)
{
    (void)hhk; (void)nCode; (void)wParam; (void)lParam;
    return 0;
}

int SetForegroundWindow(void *hWnd)
{
    foreground = hWnd;
    return 1;
}

void *GetForegroundWindow(void)
{
    return foreground;
}

void *MonitorFromPoint(POINT pt, uint32_t dwFlags)
{
    (void)pt; (void)dwFlags;
    return (void *)1;
}

void *MonitorFromWindow(void *hwnd, uint32_t dwFlags)
{
    (void)hwnd; (void)dwFlags;
    return (void *)1;
}

static int screen_size(int *width, int *height, int *depth)
{
    Display *dpy = XOpenDisplay(NULL);
    if (!dpy) return 0;
    int scr = DefaultScreen(dpy);
    *width = DisplayWidth(dpy, scr);
    *height = DisplayHeight(dpy, scr);
    *depth = DefaultDepth(dpy, scr);
    XCloseDisplay(dpy);
    return 1;
}

int GetSystemMetricsForDpi(int nIndex, uint32_t dpi)
{
    (void)dpi;
    int w, h, d;
    if (!screen_size(&w, &h, &d)) return 0;
    return nIndex == 0 ? w : nIndex == 1 ? h : 0;   /* SM_CXSCREEN, SM_CYSCREEN */
}

int EnumDisplaySettings(const char *deviceName, int modeNum, DEVMODEA *dm)
{
    (void)deviceName;
    int w, h, d;
    if (modeNum != -1 || !dm || !screen_size(&w, &h, &d)) return 0;   /* ENUM_CURRENT_SETTINGS */
    dm->dmPelsWidth = w;
    dm->dmPelsHeight = h;
    dm->dmBitsPerPel = d;
    dm->dmFields = 0x00040000 | 0x00080000 | 0x00100000;   /* DM_BITSPERPEL | DM_PELSWIDTH | DM_PELSHEIGHT */
    return 1;
}

/* shcore */
int GetDpiForMonitor(void *hmonitor, int dpiType, uint32_t *dpiX, uint32_t *dpiY)
{
    (void)hmonitor; (void)dpiType;
    *dpiX = 96;
    *dpiY = 96;
    return 0;
}

/* kernel32 */
void *GetModuleHandle(const char *lpModuleName)
{
    (void)lpModuleName;
    return (void *)1;
}
