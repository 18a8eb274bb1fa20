/*
 * Stand-in for the CereVoice engine library (cerevoice_eng), which the speech part reaches
 * through its SWIG binding (cerevoice_engPINVOKE) and the SetCallback export. The vendor's
 * engine and voices can't be had. Voice files are read for their information: here a voice
 * file is text, lines KEY=VALUE (VOICE_NAME, LANGUAGE_CODE_ISO, COUNTRY_CODE_ISO, SEX, ...).
 * Loading a voice needs a licence text with the vendor's signature over it; the stand-in holds
 * no vendor key, so no signature verifies and every load is refused, as an invalid licence is.
 * With no voice loaded there is no channel to open, speak on or reset. Strings returned are
 * allocated with malloc, as the caller frees them.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*ChannelCallback)(void *abuf, void *userdata);

typedef struct CPRCEN_engine {
    int voice_count;
} CPRCEN_engine;

CPRCEN_engine *CPRCEN_engine_new(void)
{
    return calloc(1, sizeof(CPRCEN_engine));
}

void CPRCEN_engine_delete(CPRCEN_engine *eng)
{
    free(eng);
}

char *CPRCEN_engine_get_voice_file_info(const char *voicef, const char *key)
{
    char line[1024];
    char *value = NULL;
    size_t key_length = key ? strlen(key) : 0;
    FILE *file = voicef ? fopen(voicef, "r") : NULL;
    if (!file || key_length == 0) {
        if (file)
            fclose(file);
        return NULL;
    }
    while (!value && fgets(line, sizeof line, file)) {
        if (strncmp(line, key, key_length) == 0 && line[key_length] == '=') {
            char *start = line + key_length + 1;
            start[strcspn(start, "\r\n")] = 0;
            value = strdup(start);
        }
    }
    fclose(file);
    return value;
}

int CPRCEN_engine_load_voice_licensestr(CPRCEN_engine *eng, const char *license_text, const char *signature,
                                        const char *configf, const char *voicef, int load_type)
{
    FILE *file;
    if (!eng || !license_text || !signature || !voicef || !(file = fopen(voicef, "r")))
        return 0;
    fclose(file);
    /* No vendor key here: the signature can't be verified, so the licence is refused. */
    return 0;
}

int CPRCEN_engine_unload_voice(CPRCEN_engine *eng, int voice_index)
{
    return eng && voice_index >= 0 && voice_index < eng->voice_count ? 0 : -1;
}

int CPRCEN_engine_get_voice_count(CPRCEN_engine *eng)
{
    return eng ? eng->voice_count : 0;
}

char *CPRCEN_engine_get_voice_info(CPRCEN_engine *eng, int voice_index, const char *key)
{
    return NULL;
}

int CPRCEN_engine_open_channel(CPRCEN_engine *eng, const char *iso_language_code, const char *iso_region_code,
                               const char *voice_name, const char *srate)
{
    /* A channel speaks with a loaded voice: none is loaded. */
    return 0;
}

void *CPRCEN_engine_channel_speak(CPRCEN_engine *eng, int chan, const char *text, int textlen, int flush)
{
    return NULL;
}

int CPRCEN_engine_channel_reset(CPRCEN_engine *eng, int chan)
{
    return 0;
}

void SetCallback(CPRCEN_engine *eng, int chan, ChannelCallback callback)
{
}
