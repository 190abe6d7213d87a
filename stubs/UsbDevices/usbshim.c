/*
 * Stand-in for the Windows libraries that CalreVex calls: hid.dll, setupapi.dll, kernel32's
 * CreateFile/DeviceIoControl/CancelIoEx and user32's (Un)RegisterDeviceNotification, for Mono on
 * Linux, where CalreVex.dll.config maps those names to this library. It does no device work: each
 * export hands its arguments on to the simulated devices in UsbDevices.dll (C#, beside this
 * library), which Mono loads into the calling domain on the first call. The C# answer carries the
 * Win32 error code, which is left in errno, where Mono reads Marshal.GetLastWin32Error from.
 * usbshim_openpty gives each opened device a pseudo terminal; the C# side opens its slave end
 * through a FileStream, so the handle CreateFile returns is one that Mono opened itself.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

typedef intptr_t (*dispatch_fn)(const char *function, intptr_t *args, int *error);

static dispatch_fn dispatch;
static pthread_once_t loaded = PTHREAD_ONCE_INIT;

/* Called by UsbDevices.Bus.Attach with the C# entry point. */
void usbshim_attach(dispatch_fn fn)
{
    dispatch = fn;
}

/* Runs UsbDevices.Bus.Attach() through Mono's embedding API, found in the running process. */
static void load(void)
{
    Dl_info self;
    char path[4096];
    void *(*domain_get)(void) = (void *(*)(void))dlsym(RTLD_DEFAULT, "mono_domain_get");
    void *(*assembly_open)(void *, const char *) =
        (void *(*)(void *, const char *))dlsym(RTLD_DEFAULT, "mono_domain_assembly_open");
    void *(*get_image)(void *) = (void *(*)(void *))dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
    void *(*class_from_name)(void *, const char *, const char *) =
        (void *(*)(void *, const char *, const char *))dlsym(RTLD_DEFAULT, "mono_class_from_name");
    void *(*method_from_name)(void *, const char *, int) =
        (void *(*)(void *, const char *, int))dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    void *(*runtime_invoke)(void *, void *, void **, void **) =
        (void *(*)(void *, void *, void **, void **))dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    void *assembly, *klass, *method;
    char *slash;

    if (!domain_get || !assembly_open || !get_image || !class_from_name || !method_from_name ||
        !runtime_invoke || !dladdr((void *)load, &self) || strlen(self.dli_fname) > sizeof path - 32)
        return;
    strcpy(path, self.dli_fname);
    slash = strrchr(path, '/');
    strcpy(slash ? slash + 1 : path, "UsbDevices.dll");
    if ((assembly = assembly_open(domain_get(), path)) &&
        (klass = class_from_name(get_image(assembly), "UsbDevices", "Bus")) &&
        (method = method_from_name(klass, "Attach", 0)))
        runtime_invoke(method, NULL, NULL, NULL);
}

static intptr_t call(const char *function, intptr_t *args)
{
    int error = 55; /* ERROR_DEV_NOT_EXIST while no simulation is attached */
    intptr_t result = 0;

    pthread_once(&loaded, load);
    if (dispatch)
        result = dispatch(function, args, &error);
    errno = error;
    return result;
}

#define FORWARD(type, name, params, ...) \
    type name params { intptr_t args[] = { __VA_ARGS__ }; return (type)call(#name, args); }
#define P(x) (intptr_t)(x)

FORWARD(intptr_t, CreateFile, (const char *name, int access, int share, void *attributes, int disposition,
    int flags, void *template), P(name), access, share, P(attributes), disposition, flags, P(template))
FORWARD(int, DeviceIoControl, (intptr_t device, int code, void *in, int in_size, void *out, int out_size,
    int *returned, void *overlapped), device, code, P(in), in_size, P(out), out_size, P(returned), P(overlapped))
FORWARD(int, CancelIoEx, (intptr_t device, void *overlapped), device, P(overlapped))
FORWARD(intptr_t, RegisterDeviceNotification, (intptr_t recipient, void *filter, int flags),
    recipient, P(filter), flags)
FORWARD(int, UnregisterDeviceNotification, (intptr_t handle), handle)
FORWARD(int, HidD_GetAttributes, (intptr_t device, void *attributes), device, P(attributes))
FORWARD(int, HidD_GetPreparsedData, (intptr_t device, intptr_t *data), device, P(data))
FORWARD(int, HidP_GetCaps, (intptr_t data, void *caps), data, P(caps))
FORWARD(int, HidD_FreePreparsedData, (intptr_t *data), P(data))
FORWARD(int, HidD_SetFeature, (intptr_t device, void *report, int length), device, P(report), length)
FORWARD(int, HidD_GetFeature, (intptr_t device, void *report, int length), device, P(report), length)
FORWARD(int, HidD_GetNumInputBuffers, (intptr_t device, int *count), device, P(count))
FORWARD(int, HidD_SetNumInputBuffers, (intptr_t device, int count), device, count)
FORWARD(int, HidD_GetSerialNumberString, (intptr_t device, void *text, unsigned length), device, P(text), length)
FORWARD(int, HidD_GetManufacturerString, (intptr_t device, void *text, unsigned length), device, P(text), length)
FORWARD(int, HidD_GetProductString, (intptr_t device, void *text, unsigned length), device, P(text), length)
FORWARD(int, HidD_FlushQueue, (intptr_t device), device)
FORWARD(intptr_t, SetupDiGetClassDevs, (void *guid, void *enumerator, intptr_t parent, int flags),
    P(guid), P(enumerator), parent, flags)
FORWARD(int, SetupDiEnumDeviceInterfaces, (intptr_t set, void *info, void *guid, int index, void *data),
    set, P(info), P(guid), index, P(data))
FORWARD(int, SetupDiGetDeviceInterfaceDetail, (intptr_t set, void *data, void *detail, int size, int *required,
    void *info), set, P(data), P(detail), size, P(required), P(info))
FORWARD(int, SetupDiDestroyDeviceInfoList, (intptr_t set), set)

void HidD_GetHidGuid(void *guid)
{
    intptr_t args[] = { P(guid) };
    call("HidD_GetHidGuid", args);
}

/*
 * Opens a raw pseudo terminal whose slave reads wait for a whole report of report_length bytes.
 * Writes the slave's path into name and returns the master's descriptor, or -1.
 */
int usbshim_openpty(int report_length, char *name, int size)
{
    struct termios raw;
    int master = posix_openpt(O_RDWR | O_NOCTTY);

    if (master < 0)
        return -1;
    if (grantpt(master) || unlockpt(master) || tcgetattr(master, &raw) || ptsname_r(master, name, size)) {
        close(master);
        return -1;
    }
    cfmakeraw(&raw);
    /* Linux hands tty reads out in pieces of 64 bytes: a larger VMIN would cut a report short. */
    raw.c_cc[VMIN] = report_length < 64 ? report_length : 64;
    raw.c_cc[VTIME] = 0;
    if (tcsetattr(master, TCSANOW, &raw)) {
        close(master);
        return -1;
    }
    return master;
}
