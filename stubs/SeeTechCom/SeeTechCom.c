/*
 * Stand-in for SeeTech's communication library (SeeTechCom.dll) and, behind it, the SeeTech program and its
 * camera (a device): the calls of the eye gaze driver. The camera sees where the user looks and when they
 * blink (seetech_standin_look / _blink, from a test). The calibration is SeeTech's own screen: it succeeds
 * when the user's gaze is on the screen while it runs.
 */
#include <stdio.h>
#include <string.h>
#include <time.h>

#pragma pack(push, 1)
typedef struct { double x, y; } SeeTechPoint;
typedef struct { int x, y, cx, cy; } SeeTechRect;
typedef struct { char bFound; SeeTechPoint eyePosition; double PupilRadius; } SeeTechEyeData;
typedef struct {
    double Focus;
    SeeTechPoint gazePoint;
    SeeTechPoint gazePointRaw;
    unsigned char EventFlags;
    SeeTechEyeData LeftEye;
    SeeTechEyeData RightEye;
    unsigned int framesMissed;
    unsigned int tickCount;
} SeeTechEyeGazeData;
typedef struct {
    char bLeftEyeEnabled, bRightEyeEnabled, bSelSymCamMon, bErrorView;
    int ErrorViewDelayTime, CursorSpeed, EyeBlinkTime, DistEyes, DistHead, CalibType;
    SeeTechRect MonitorWindowRect;
} SeeTechSettings;
#pragma pack(pop)

enum { ERR_SUCCESS = 0, ERR_ERROR = 1, ERR_CALIB_NOT_VALID = 2, ERR_NOT_CONNECTED = 6, ERR_DATASTRUCT_INVALID = 7 };
enum { EyeBlinkDetected = 1, GazePointValid = 4 };

static int connected, enabled = 1, calibrated, monitor_shown, blink_pending;
static int looking;
static double gaze_x, gaze_y;
static unsigned int ticks;
static SeeTechSettings settings = { 1, 1, 0, 0, 0, 5, 400, 60, 60, 1, { 0, 0, 320, 240 } };

void seetech_standin_look(int onScreen, double x, double y)
{
    looking = onScreen;
    gaze_x = x;
    gaze_y = y;
}

void seetech_standin_blink(void) { blink_pending = 1; }
int seetech_standin_calibration_type(void) { return settings.CalibType; }
int seetech_standin_blink_time(void) { return settings.EyeBlinkTime; }
int seetech_standin_monitor_shown(void) { return monitor_shown; }
int seetech_standin_eyes(void) { return (settings.bLeftEyeEnabled ? 1 : 0) | (settings.bRightEyeEnabled ? 2 : 0); }

int stConnectApp2(int id) { connected = 1; return ERR_SUCCESS; }
int stDisconnectApp2(void) { connected = 0; return ERR_SUCCESS; }
int stEnableEyeTracker2(int enable) { enabled = enable; return connected ? ERR_SUCCESS : ERR_NOT_CONNECTED; }
int stIsEyeTrackerEnabled2(void) { return enabled; }
int stGetDLLVersion2(char *version) { strcpy(version, "2.0.0 (stand-in)"); return ERR_SUCCESS; }
int stShowMonitor2(int show) { monitor_shown = show; return connected ? ERR_SUCCESS : ERR_NOT_CONNECTED; }
int stIsCalibrationValid2(void) { return calibrated; }

int stGetGazeData2(int length, SeeTechEyeGazeData *data, int wait, int timeout)
{
    if (length != (int)sizeof *data)
        return ERR_DATASTRUCT_INVALID;
    if (!connected)
        return ERR_NOT_CONNECTED;
    if (wait) {
        struct timespec frame = { 0, 16000000 };
        nanosleep(&frame, NULL);
    }
    memset(data, 0, sizeof *data);
    int valid = looking && calibrated && enabled && (settings.bLeftEyeEnabled || settings.bRightEyeEnabled);
    data->gazePoint.x = data->gazePointRaw.x = gaze_x;
    data->gazePoint.y = data->gazePointRaw.y = gaze_y;
    data->EventFlags = (valid ? GazePointValid : 0) | (blink_pending ? EyeBlinkDetected : 0);
    data->LeftEye.bFound = looking && settings.bLeftEyeEnabled;
    data->RightEye.bFound = looking && settings.bRightEyeEnabled;
    data->tickCount = ++ticks;
    blink_pending = 0;
    return ERR_SUCCESS;
}

int stSetParameter2(int length, SeeTechSettings value)
{
    if (length != (int)sizeof value)
        return ERR_DATASTRUCT_INVALID;
    if (!connected)
        return ERR_NOT_CONNECTED;
    settings = value;
    return ERR_SUCCESS;
}

int stGetParameter2(int length, SeeTechSettings *value)
{
    if (length != (int)sizeof *value)
        return ERR_DATASTRUCT_INVALID;
    *value = settings;
    return connected ? ERR_SUCCESS : ERR_NOT_CONNECTED;
}

int stStartCalibration2(int wait, int timeout)
{
    if (!connected)
        return ERR_NOT_CONNECTED;
    calibrated = looking;
    return ERR_SUCCESS;
}
