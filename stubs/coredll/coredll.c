/* Stand-in for coredll.dll, the handheld's system library (built with gcc into libcoredll.so
 * beside yStock.exe): KernelIoControl answers IOCTL_HAL_GET_DEVICEID with the ID of one handheld,
 * and the power calls keep the power state of each named device. Errors are left in errno, which
 * Marshal.GetLastWin32Error reads under Mono. */
#include <errno.h>
#include <string.h>

#define IOCTL_HAL_GET_DEVICEID 0x01010054
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INSUFFICIENT_BUFFER 122

/* DEVICE_ID: size, preset ID offset and size, platform ID offset and size, then the two IDs */
static const unsigned char presetID[16] = { 'P', 0, 'o', 0, 'c', 0, 'k', 0, 'e', 0, 't', 0, 'P', 0, 'C', 0 };
static const unsigned char platformID[16] = { 0x21, 0x43, 0x65, 0x87, 0xA9, 0xCB, 0xED, 0x0F,
                                              0x13, 0x57, 0x9B, 0xDF, 0x02, 0x46, 0x8A, 0xCE };

int KernelIoControl(int dwIoControlCode, void *lpInBuf, int nInBufSize, unsigned char *lpOutBuf,
                    int nOutBufSize, int *lpBytesReturned)
{
    int header[5] = { 20 + 16 + 16, 20, 16, 36, 16 };

    if (dwIoControlCode != IOCTL_HAL_GET_DEVICEID) {
        errno = ERROR_NOT_SUPPORTED;
        return 0;
    }
    if (nOutBufSize < header[0]) {
        memcpy(lpOutBuf, &header[0], 4);
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    memcpy(lpOutBuf, header, 20);
    memcpy(lpOutBuf + 20, presetID, 16);
    memcpy(lpOutBuf + 36, platformID, 16);
    *lpBytesReturned = header[0];
    return 1;
}

/* power states by device name; a device not yet seen is FullOn (0) */
static char devices[16][128];
static int states[16];
static int deviceCount;

static int *StateOf(const char *pvDevice)
{
    int i;
    for (i = 0; i < deviceCount; i++)
        if (strcmp(devices[i], pvDevice) == 0)
            return &states[i];
    if (deviceCount == 16)
        deviceCount--;
    strncpy(devices[deviceCount], pvDevice, 127);
    states[deviceCount] = 0;
    return &states[deviceCount++];
}

int GetDevicePower(const char *pvDevice, int Flags, int *state)
{
    *state = *StateOf(pvDevice);
    return 0;
}

int SetDevicePower(const char *pvDevice, int dwDeviceFlags, int DeviceState)
{
    *StateOf(pvDevice) = DeviceState;
    return 0;
}

int DevicePowerNotify(const char *device, int state, int flags)
{
    *StateOf(device) = state;
    return 0;
}
