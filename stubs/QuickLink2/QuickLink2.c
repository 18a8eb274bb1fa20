/*
 * Stand-in for EyeTech's QuickLink2 library (QuickLink2.dll) and its camera (a device): the calls of the eye
 * gaze driver. One camera (id 1) is plugged in while eyetech_standin_plug(1); it sees where the user looks
 * (eyetech_standin_look, in percent of the screen, and the user's distance) and reports it in each frame
 * (an eye it doesn't find or use has no gaze point).
 * Settings are key/value containers that a device imports and exports. A calibration collects the user's
 * gaze at each target: the target's error score is the distance (in percent of the screen) between the
 * gaze and the target; a target with no gaze on the screen has no data.
 */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

enum { QL_ERROR_OK = 0, QL_ERROR_INVALID_DEVICE_ID = 1, QL_ERROR_INVALID_SETTINGS_ID = 2, QL_ERROR_INVALID_CALIBRATION_ID = 3,
       QL_ERROR_INVALID_TARGET_ID = 4, QL_ERROR_INVALID_PATH = 6, QL_ERROR_BUFFER_TOO_SMALL = 11,
       QL_ERROR_CALIBRATION_NOT_INITIALIZED = 12, QL_ERROR_DEVICE_NOT_STARTED = 13, QL_ERROR_NOT_FOUND = 15 };
enum { STATUS_UNAVAILABLE = 0, STATUS_STOPPED = 1, STATUS_INITIALIZED = 2, STATUS_STARTED = 3 };
enum { CAL_OK = 0, CAL_CALIBRATING = 1, CAL_NO_DATA = 4 };

typedef struct { float x, y; } QLXYPairFloat;
typedef struct { int x, y, width, height; } QLRectInt;
typedef struct {
    char Found, Calibrated;
    float PupilDiameter;
    QLXYPairFloat Pupil, Glint0, Glint1, GazePoint;
    intptr_t Reserved[16];
} QLEyeData;
typedef struct {
    void *PixelData;
    int Width, Height;
    double Timestamp;
    int Gain, FrameNumber;
    QLRectInt ROI;
} QLImageData;
typedef struct { QLImageData Value; int Reserved[28]; } QLImageData64;
typedef struct {
    char Valid;
    float x, y, LeftWeight, RightWeight;
    intptr_t Reserved[16];
} QLWeightedGazePoint;
typedef struct {
    QLEyeData LeftEye, RightEye;
    QLWeightedGazePoint WeightedGazePoint;
    float Focus, Distance;
    int Bandwidth, DeviceId;
} QLFrameData;
typedef struct { QLImageData64 ImageData; QLFrameData Value; int Reserved[30]; } QLFrameData64;
typedef struct { int sensorWidth, sensorHeight; char serialNumber[128]; char modelName[128]; } QLDeviceInfo;
typedef struct { int targetId; float x, y; } QLCalibrationTarget;
typedef struct { float x, y, score; } QLCalibrationScore;

#define MAX_KEYS 64
typedef struct { int used; char keys[MAX_KEYS][64]; char values[MAX_KEYS][200]; int count; } Settings;
#define MAX_SETTINGS 64
static Settings settings[MAX_SETTINGS];
static Settings device_settings;

#define MAX_TARGETS 16
typedef struct {
    int used, initialized, count;
    QLCalibrationTarget targets[MAX_TARGETS];
    int status[MAX_TARGETS];
    float score[MAX_TARGETS];
} Calibration;
#define MAX_CALIBRATIONS 32
static Calibration calibrations[MAX_CALIBRATIONS];

static int plugged, status = STATUS_STOPPED, calibrated, indicator[2];
static int looking;
static float gaze_x, gaze_y, distance_cm = 60;
static unsigned char image[160 * 120];
static int frame_number;

void eyetech_standin_plug(int pluggedIn) { plugged = pluggedIn; if (!plugged) status = STATUS_UNAVAILABLE; else if (status == STATUS_UNAVAILABLE) status = STATUS_STOPPED; }
void eyetech_standin_look(int onScreen, float xPercent, float yPercent, float distanceCm)
{
    looking = onScreen;
    gaze_x = xPercent;
    gaze_y = yPercent;
    distance_cm = distanceCm;
}
int eyetech_standin_indicator(int which) { return indicator[which]; }

static const char *get(Settings *s, const char *key)
{
    for (int i = 0; i < s->count; i++)
        if (strcmp(s->keys[i], key) == 0)
            return s->values[i];
    return NULL;
}

static void set(Settings *s, const char *key, const char *value)
{
    for (int i = 0; i < s->count; i++)
        if (strcmp(s->keys[i], key) == 0) {
            snprintf(s->values[i], sizeof s->values[i], "%s", value ? value : "");
            return;
        }
    if (s->count == MAX_KEYS)
        return;
    snprintf(s->keys[s->count], sizeof s->keys[0], "%s", key);
    snprintf(s->values[s->count], sizeof s->values[0], "%s", value ? value : "");
    s->count++;
}

static Settings *settings_of(int id) { return id >= 0 && id < MAX_SETTINGS && settings[id].used ? &settings[id] : NULL; }
static Calibration *calibration_of(int id) { return id >= 0 && id < MAX_CALIBRATIONS && calibrations[id].used ? &calibrations[id] : NULL; }
static int device_ok(int id) { return id == 1 && plugged; }

int QLAPI_GetVersion(int length, char *buffer) { snprintf(buffer, length, "2.5.0 (stand-in)"); return QL_ERROR_OK; }
int QLAPI_ImportLastSettings(void) { return QL_ERROR_OK; }

int QLDevice_Enumerate(int *count, int *ids)
{
    int n = plugged ? 1 : 0;
    if (*count < n) { *count = n; return QL_ERROR_BUFFER_TOO_SMALL; }
    if (n) ids[0] = 1;
    *count = n;
    return QL_ERROR_OK;
}

int QLDevice_GetStatus(int id, int *result)
{
    if (id != 1) return QL_ERROR_INVALID_DEVICE_ID;
    *result = plugged ? status : STATUS_UNAVAILABLE;
    return QL_ERROR_OK;
}

int QLDevice_Start(int id) { if (!device_ok(id)) return QL_ERROR_INVALID_DEVICE_ID; status = STATUS_STARTED; return QL_ERROR_OK; }
int QLDevice_Stop(int id) { if (id != 1) return QL_ERROR_INVALID_DEVICE_ID; if (plugged) status = STATUS_STOPPED; return QL_ERROR_OK; }
int QLDevice_Stop_All(void) { if (plugged) status = STATUS_STOPPED; return QL_ERROR_OK; }

int QLDevice_GetInfo(int id, QLDeviceInfo *info)
{
    if (!device_ok(id)) return QL_ERROR_INVALID_DEVICE_ID;
    info->sensorWidth = 640;
    info->sensorHeight = 480;
    snprintf(info->serialNumber, sizeof info->serialNumber, "STANDIN-0001");
    snprintf(info->modelName, sizeof info->modelName, "Stand-in QL 1.4.2.7");
    return QL_ERROR_OK;
}

int QLDevice_SetIndicator(int id, int type, int mode) { if (!device_ok(id) || type < 0 || type > 1) return QL_ERROR_INVALID_DEVICE_ID; indicator[type] = mode; return QL_ERROR_OK; }
int QLDevice_GetIndicator(int id, int type, int *mode) { if (!device_ok(id) || type < 0 || type > 1) return QL_ERROR_INVALID_DEVICE_ID; *mode = indicator[type]; return QL_ERROR_OK; }

int QLDevice_GetFrame(int id, int waitTime, QLFrameData64 *frame)
{
    if (!device_ok(id)) return QL_ERROR_INVALID_DEVICE_ID;
    if (status != STATUS_STARTED) return QL_ERROR_DEVICE_NOT_STARTED;
    struct timespec period = { 0, 16000000 };
    nanosleep(&period, NULL);

    const char *scale = get(&device_settings, "DeviceDownsampleScaleFactor");
    int factor = scale && atoi(scale) > 0 ? atoi(scale) : 1;
    memset(frame, 0, sizeof *frame);
    frame->ImageData.Value.PixelData = image;
    frame->ImageData.Value.Width = 640 / factor;
    frame->ImageData.Value.Height = 480 / factor;
    frame->ImageData.Value.FrameNumber = ++frame_number;

    const char *eyes = get(&device_settings, "DeviceImageProcessingEyesToUse");
    int use = eyes ? atoi(eyes) : 3;
    int left = looking && use != 1, right = looking && use != 0;
    float w = (float)frame->ImageData.Value.Width, h = (float)frame->ImageData.Value.Height;
    QLFrameData *d = &frame->Value;
    d->LeftEye.Found = left;
    d->LeftEye.Pupil.x = w * 0.6f;
    d->LeftEye.Pupil.y = h * 0.5f;
    d->LeftEye.PupilDiameter = w * 0.02f;
    d->RightEye.Found = right;
    d->RightEye.Pupil.x = w * 0.4f;
    d->RightEye.Pupil.y = h * 0.5f;
    d->RightEye.PupilDiameter = w * 0.02f;
    d->LeftEye.Calibrated = d->RightEye.Calibrated = calibrated;
    if (left) { d->LeftEye.GazePoint.x = gaze_x; d->LeftEye.GazePoint.y = gaze_y; }
    if (right) { d->RightEye.GazePoint.x = gaze_x; d->RightEye.GazePoint.y = gaze_y; }
    d->WeightedGazePoint.Valid = (left || right) && calibrated;
    d->WeightedGazePoint.x = gaze_x;
    d->WeightedGazePoint.y = gaze_y;
    d->WeightedGazePoint.LeftWeight = left ? 0.5f : 0;
    d->WeightedGazePoint.RightWeight = right ? 0.5f : 0;
    d->Distance = (left || right) ? distance_cm : 0;
    d->DeviceId = id;
    return QL_ERROR_OK;
}

int QLSettings_Create(int sourceId, int *id)
{
    for (int i = 1; i < MAX_SETTINGS; i++)
        if (!settings[i].used) {
            memset(&settings[i], 0, sizeof settings[i]);
            settings[i].used = 1;
            Settings *source = settings_of(sourceId);
            if (source) { settings[i] = *source; }
            *id = i;
            return QL_ERROR_OK;
        }
    return QL_ERROR_INVALID_SETTINGS_ID;
}

int QLSettings_AddSetting(int id, const char *name)
{
    Settings *s = settings_of(id);
    if (!s) return QL_ERROR_INVALID_SETTINGS_ID;
    if (!get(s, name)) set(s, name, "");
    return QL_ERROR_OK;
}

int QLSettings_SetValue(int id, const char *name, int type, const char *value)
{
    Settings *s = settings_of(id);
    if (!s) return QL_ERROR_INVALID_SETTINGS_ID;
    set(s, name, value);
    return QL_ERROR_OK;
}

int QLSettings_GetValue(int id, const char *name, int type, int size, char *value)
{
    Settings *s = settings_of(id);
    if (!s) return QL_ERROR_INVALID_SETTINGS_ID;
    const char *v = get(s, name);
    if (!v) return QL_ERROR_NOT_FOUND;
    if ((int)strlen(v) >= size) return QL_ERROR_BUFFER_TOO_SMALL;
    strcpy(value, v);
    return QL_ERROR_OK;
}

int QLDevice_ImportSettings(int id, int settingsId)
{
    Settings *s = settings_of(settingsId);
    if (!device_ok(id)) return QL_ERROR_INVALID_DEVICE_ID;
    if (!s) return QL_ERROR_INVALID_SETTINGS_ID;
    for (int i = 0; i < s->count; i++)
        if (s->values[i][0]) set(&device_settings, s->keys[i], s->values[i]);
    return QL_ERROR_OK;
}

int QLDevice_ImportLastSettings(int id) { return device_ok(id) ? QL_ERROR_OK : QL_ERROR_INVALID_DEVICE_ID; }

int QLDevice_ExportSettings(int id, int settingsId)
{
    Settings *s = settings_of(settingsId);
    if (!device_ok(id)) return QL_ERROR_INVALID_DEVICE_ID;
    if (!s) return QL_ERROR_INVALID_SETTINGS_ID;
    set(&device_settings, "DefaultValid", "True");
    set(&device_settings, "DefaultDeviceDistance", "55");
    for (int i = 0; i < s->count; i++) {
        const char *v = get(&device_settings, s->keys[i]);
        if (v) set(s, s->keys[i], v);
    }
    return QL_ERROR_OK;
}

int QLCalibration_Create(int sourceId, int *id)
{
    for (int i = 1; i < MAX_CALIBRATIONS; i++)
        if (!calibrations[i].used) {
            memset(&calibrations[i], 0, sizeof calibrations[i]);
            calibrations[i].used = 1;
            Calibration *source = calibration_of(sourceId);
            if (source) calibrations[i] = *source;
            *id = i;
            return QL_ERROR_OK;
        }
    return QL_ERROR_INVALID_CALIBRATION_ID;
}

/* The 5, 9 or 16 targets of a calibration type, in percent of the screen, inside the system margins. */
int QLCalibration_Initialize(int id, int calibrationId, int type)
{
    Calibration *c = calibration_of(calibrationId);
    if (!device_ok(id)) return QL_ERROR_INVALID_DEVICE_ID;
    if (!c) return QL_ERROR_INVALID_CALIBRATION_ID;
    static const float five[5][2] = { { 10, 10 }, { 90, 10 }, { 50, 50 }, { 10, 90 }, { 90, 90 } };
    int side = type == 1 ? 3 : type == 2 ? 4 : 0;
    c->count = 0;
    if (side == 0)
        for (int i = 0; i < 5; i++) { c->targets[c->count].x = five[i][0]; c->targets[c->count].y = five[i][1]; c->count++; }
    else
        for (int r = 0; r < side; r++)
            for (int k = 0; k < side; k++) {
                c->targets[c->count].x = 10 + 80.0f * k / (side - 1);
                c->targets[c->count].y = 10 + 80.0f * r / (side - 1);
                c->count++;
            }
    for (int i = 0; i < c->count; i++) { c->targets[i].targetId = i + 1; c->status[i] = CAL_NO_DATA; c->score[i] = 0; }
    c->initialized = 1;
    return QL_ERROR_OK;
}

static int target_index(Calibration *c, int targetId)
{
    for (int i = 0; i < c->count; i++)
        if (c->targets[i].targetId == targetId) return i;
    return -1;
}

int QLCalibration_GetTargets(int calibrationId, int *count, QLCalibrationTarget *targets)
{
    Calibration *c = calibration_of(calibrationId);
    if (!c) return QL_ERROR_INVALID_CALIBRATION_ID;
    if (!c->initialized) return QL_ERROR_CALIBRATION_NOT_INITIALIZED;
    if (*count < c->count) { *count = c->count; return QL_ERROR_BUFFER_TOO_SMALL; }
    memcpy(targets, c->targets, sizeof(QLCalibrationTarget) * c->count);
    *count = c->count;
    return QL_ERROR_OK;
}

int QLCalibration_Calibrate(int calibrationId, int targetId, int duration, int block)
{
    Calibration *c = calibration_of(calibrationId);
    if (!c) return QL_ERROR_INVALID_CALIBRATION_ID;
    int i = target_index(c, targetId);
    if (i < 0) return QL_ERROR_INVALID_TARGET_ID;
    if (block && duration > 0) {
        struct timespec wait = { duration / 1000, (duration % 1000) * 1000000L };
        nanosleep(&wait, NULL);
    }
    if (!looking) { c->status[i] = CAL_NO_DATA; return QL_ERROR_OK; }
    c->status[i] = CAL_OK;
    c->score[i] = sqrtf((gaze_x - c->targets[i].x) * (gaze_x - c->targets[i].x) + (gaze_y - c->targets[i].y) * (gaze_y - c->targets[i].y));
    return QL_ERROR_OK;
}

int QLCalibration_GetStatus(int calibrationId, int targetId, int *result)
{
    Calibration *c = calibration_of(calibrationId);
    if (!c) return QL_ERROR_INVALID_CALIBRATION_ID;
    int i = target_index(c, targetId);
    if (i < 0) return QL_ERROR_INVALID_TARGET_ID;
    *result = c->status[i];
    return QL_ERROR_OK;
}

int QLCalibration_GetScoring(int calibrationId, int targetId, int eye, QLCalibrationScore *score)
{
    Calibration *c = calibration_of(calibrationId);
    if (!c) return QL_ERROR_INVALID_CALIBRATION_ID;
    int i = target_index(c, targetId);
    if (i < 0) return QL_ERROR_INVALID_TARGET_ID;
    if (c->status[i] != CAL_OK) return QL_ERROR_NOT_FOUND;
    score->x = c->targets[i].x;
    score->y = c->targets[i].y;
    score->score = c->score[i];
    return QL_ERROR_OK;
}

int QLCalibration_Finalize(int calibrationId) { return calibration_of(calibrationId) ? QL_ERROR_OK : QL_ERROR_INVALID_CALIBRATION_ID; }
int QLCalibration_Cancel(int calibrationId) { Calibration *c = calibration_of(calibrationId); if (!c) return QL_ERROR_INVALID_CALIBRATION_ID; c->initialized = 0; return QL_ERROR_OK; }
int QLCalibration_AddBias(int calibrationId, int eye, float x, float y) { return calibration_of(calibrationId) ? QL_ERROR_OK : QL_ERROR_INVALID_CALIBRATION_ID; }

int QLDevice_ApplyCalibration(int id, int calibrationId)
{
    Calibration *c = calibration_of(calibrationId);
    if (!device_ok(id)) return QL_ERROR_INVALID_DEVICE_ID;
    if (!c) return QL_ERROR_INVALID_CALIBRATION_ID;
    int ok = c->count > 0;
    for (int i = 0; i < c->count; i++) if (c->status[i] != CAL_OK) ok = 0;
    calibrated = ok;
    return QL_ERROR_OK;
}

int QLDevice_ApplyLastCalibration(int id) { return device_ok(id) ? QL_ERROR_OK : QL_ERROR_INVALID_DEVICE_ID; }

/* A calibration file holds the calibration record as it is in memory. */
int QLCalibration_Save(const char *path, int calibrationId)
{
    Calibration *c = calibration_of(calibrationId);
    if (!c) return QL_ERROR_INVALID_CALIBRATION_ID;
    FILE *f = fopen(path, "wb");
    if (!f) return QL_ERROR_INVALID_PATH;
    fwrite(c, sizeof *c, 1, f);
    fclose(f);
    return QL_ERROR_OK;
}

int QLCalibration_Load(const char *path, int *calibrationId)
{
    FILE *f = fopen(path, "rb");
    if (!f) return QL_ERROR_INVALID_PATH;
    Calibration loaded;
    int ok = fread(&loaded, sizeof loaded, 1, f) == 1;
    fclose(f);
    if (!ok) return QL_ERROR_INVALID_PATH;
    int id;
    if (QLCalibration_Create(0, &id) != QL_ERROR_OK) return QL_ERROR_INVALID_CALIBRATION_ID;
    calibrations[id] = loaded;
    calibrations[id].used = 1;
    *calibrationId = id;
    return QL_ERROR_OK;
}
