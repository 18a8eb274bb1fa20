/*
 * Stand-in for the MelmeDex synthesis library (SUTTS.dll), whose exports MelmeDexEngine and
 * MelmeDexVoiceManager call; the vendor's library and voice models can't be had. A model file
 * here is text, lines key=value: version, language, gender, and the binding the vendor writes
 * into a model: library=<library id> and device=<device id> (this machine's /etc/machine-id).
 * A model bound to another library gives error 306, to another device 307, a missing or unreadable
 * model 1. speak_paragraph_to_cb makes the audio through eSpeak NG, at 48 kHz for version 8
 * models and 16 kHz for the others, and hands it to the callback chunk by chunk until done or
 * until *stop_early is set. test_speed gives the time taken per second of audio made.
 */
#include <espeak-ng/speak_lib.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define LIBRARY_ID "SUTTS-1"

typedef void (*SpeakCallback)(short *signal, int offset, int duration);

typedef struct {
    int version;
    char language[32];
    char gender[16];
    char library[64];
    char device[64];
} Model;

static int espeak_rate = 0;
static SpeakCallback current_callback;
static volatile int *current_stop;
static int current_out_rate;
static double resample_position;
static long samples_made;

static void read_line_value(const char *line, const char *key, char *out, size_t size)
{
    size_t length = strlen(key);
    if (strncmp(line, key, length) == 0 && line[length] == '=') {
        snprintf(out, size, "%s", line + length + 1);
        out[strcspn(out, "\r\n")] = 0;
    }
}

static int read_model(const char *path, Model *model)
{
    char line[256], version[16] = "";
    FILE *file = path ? fopen(path, "r") : NULL;
    memset(model, 0, sizeof *model);
    if (!file)
        return 0;
    while (fgets(line, sizeof line, file)) {
        read_line_value(line, "version", version, sizeof version);
        read_line_value(line, "language", model->language, sizeof model->language);
        read_line_value(line, "gender", model->gender, sizeof model->gender);
        read_line_value(line, "library", model->library, sizeof model->library);
        read_line_value(line, "device", model->device, sizeof model->device);
    }
    fclose(file);
    model->version = atoi(version);
    return model->version > 0;
}

static void device_id(char *out, size_t size)
{
    FILE *file = fopen("/etc/machine-id", "r");
    out[0] = 0;
    if (file) {
        if (fgets(out, (int)size, file))
            out[strcspn(out, "\r\n")] = 0;
        fclose(file);
    }
}

/* 0, or the error of a model this library may not play */
static int check_binding(const Model *model)
{
    char device[64];
    if (model->library[0] && strcmp(model->library, LIBRARY_ID) != 0)
        return 306;
    device_id(device, sizeof device);
    if (model->device[0] && strcmp(model->device, device) != 0)
        return 307;
    return 0;
}

static int on_synth(short *wav, int count, espeak_EVENT *events)
{
    short out[4096];
    int made = 0;
    double step = (double)espeak_rate / current_out_rate;
    if (current_stop && *current_stop)
        return 1;
    if (!wav || count <= 0)
        return 0;
    /* Linear resampling to the model's rate */
    while (resample_position < count - 1) {
        int i = (int)resample_position;
        double f = resample_position - i;
        out[made++] = (short)(wav[i] * (1 - f) + wav[i + 1] * f);
        resample_position += step;
        if (made == (int)(sizeof out / sizeof out[0])) {
            if (current_callback)
                current_callback(out, 0, made);
            samples_made += made;
            made = 0;
        }
    }
    resample_position -= count;
    if (made && current_callback)
        current_callback(out, 0, made);
    samples_made += made;
    return current_stop && *current_stop ? 1 : 0;
}

static int synthesize(const Model *model, const char *text, float speed, float volume, SpeakCallback callback, int *stop_early)
{
    espeak_VOICE voice;
    int wpm;
    if (!espeak_rate) {
        espeak_rate = espeak_Initialize(AUDIO_OUTPUT_SYNCHRONOUS, 0, NULL, 0);
        if (espeak_rate <= 0) {
            espeak_rate = 0;
            return 2;
        }
        espeak_SetSynthCallback(on_synth);
    }
    memset(&voice, 0, sizeof voice);
    voice.languages = model->language[0] ? model->language : "en";
    voice.gender = strcmp(model->gender, "female") == 0 ? 2 : strcmp(model->gender, "male") == 0 ? 1 : 0;
    espeak_SetVoiceByProperties(&voice);
    /* speed -1 is 50 words a minute, 0 normal, +1 400 */
    wpm = speed >= 0 ? (int)(175 + speed * 225) : (int)(175 + speed * 125);
    espeak_SetParameter(espeakRATE, wpm < 80 ? 80 : wpm > 450 ? 450 : wpm, 0);
    espeak_SetParameter(espeakVOLUME, volume < 0 ? 0 : volume > 2 ? 200 : (int)(volume * 100), 0);

    current_callback = callback;
    current_stop = stop_early;
    current_out_rate = model->version == 8 ? 48000 : 16000;
    resample_position = 0;
    samples_made = 0;
    espeak_Synth(text, strlen(text) + 1, 0, POS_CHARACTER, 0, espeakCHARS_UTF8, NULL, NULL);
    espeak_Synchronize();
    current_callback = NULL;
    current_stop = NULL;
    return 0;
}

int speak_paragraph_to_cb(const char *modelfilename, const char *text, float speed, float volume, SpeakCallback speakcb, int *stop_early_by_ref)
{
    Model model;
    int error;
    if (!read_model(modelfilename, &model))
        return 1;
    if ((error = check_binding(&model)) != 0)
        return error;
    return synthesize(&model, text ? text : "", speed, volume, speakcb, stop_early_by_ref);
}

int get_voice_version(const char *modelfilename)
{
    Model model;
    return read_model(modelfilename, &model) ? model.version : -1;
}

float test_speed(const char *modelfilename)
{
    Model model;
    struct timespec start, end;
    double seconds;
    if (!read_model(modelfilename, &model) || check_binding(&model) != 0)
        return -1;
    clock_gettime(CLOCK_MONOTONIC, &start);
    if (synthesize(&model, "The quick brown fox jumps over the lazy dog.", 0, 1, NULL, NULL) != 0 || samples_made == 0)
        return -1;
    clock_gettime(CLOCK_MONOTONIC, &end);
    seconds = (end.tv_sec - start.tv_sec) + (end.tv_nsec - start.tv_nsec) / 1e9;
    return (float)(seconds / ((double)samples_made / current_out_rate));
}
