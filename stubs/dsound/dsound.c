/*
 * Stand-in for DirectSound's device list (dsound.dll, DirectSoundEnumerateW), which the speech
 * part reads for the names of the audio output devices. This machine has no sound card: the
 * list is the primary sound driver (no GUID) and the one stand-in output device, the same that
 * the audio-endpoint stand-in (stubs/NAudio.Wasapi) plays on. Names are UTF-16, as on Windows.
 */
#include <stdint.h>
#include <string.h>

typedef int (*DSEnumCallback)(const void *guid, const uint16_t *description, const uint16_t *module, void *context);

static void to_utf16(const char *text, uint16_t *out)
{
    while ((*out++ = (unsigned char)*text++) != 0)
        ;
}

void DirectSoundEnumerateW(DSEnumCallback callback, void *context)
{
    static const unsigned char speakers_guid[16] = { 0x8a, 0x2e, 0x1c, 0x5f, 0, 0, 0, 0x40, 0x80, 0, 0, 0, 0, 0, 0, 0x01 };
    uint16_t description[64], module[64];

    to_utf16("Primary Sound Driver", description);
    to_utf16("", module);
    if (!callback(NULL, description, module, context))
        return;

    to_utf16("Speakers (Stand-in Audio)", description);
    to_utf16("standin.sys", module);
    callback(speakers_guid, description, module, context);
}
