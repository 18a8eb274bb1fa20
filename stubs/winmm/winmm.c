/*
 * Stand-in for the Windows multimedia wave-out functions (winmm.dll) that the speech part calls to set
 * the speech volume: the count of wave-out devices and each device's left and right volume. This machine
 * has no sound card: there is one device, the stand-in output the other audio stand-ins play on
 * (stubs/dsound, stubs/NAudio.Wasapi), and the volume it is set to is kept (the audio goes nowhere).
 */
#include <stdint.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_BADDEVICEID 2

static uint32_t volume = 0xFFFFFFFF;

uint32_t waveOutGetNumDevs(void)
{
    return 1;
}

uint32_t waveOutSetVolume(uintptr_t device, uint32_t newVolume)
{
    if (device != 0)
        return MMSYSERR_BADDEVICEID;
    volume = newVolume;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutGetVolume(uintptr_t device, uint32_t *currentVolume)
{
    if (device != 0 || currentVolume == 0)
        return MMSYSERR_BADDEVICEID;
    *currentVolume = volume;
    return MMSYSERR_NOERROR;
}
