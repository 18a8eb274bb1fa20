/*
 * Stand-in for LC Technologies' Eyegaze Edge tracking library (lctigaze.dll) and its camera (a device): the
 * calls of the eye gaze driver. The camera sees where the user looks (lc_standin_look, from a test); each
 * EgGetData reports that gaze in screen pixels. EgCalibrate2 stands for the library's own calibration screen,
 * which it draws itself, with the targets EgSetCalibrationParms set: it marks the user calibrated and writes the
 * calibration to Calibration.Dat beside the library, unless the user escapes the screen (lc_standin_escape_calibration).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef struct {
    void *stEgDataPointer;
    int iNDataSetsInRingBuffer;
    int bTrackingActive;
    int iScreenWidthPix;
    int iScreenHeightPix;
    int bEgCameraDisplayActive;
    int iEyeImagesScreenPos;
    int iCommType;
    void *pszCommName;
    int iVisionSelect;
    int iNPointsAvailable;
    int iNBufferOverflow;
    int iSamplePerSec;
    float fHorzPixPerMm;
    float fVertPixPerMm;
    void *pvEgVideoBufferAddress;
    void *hEyegaze;
} StEgControl;

typedef struct {
    int bGazeVectorFound;
    int iIGaze;
    int iJGaze;
    float fPupilRadiusMm;
    float fXEyeballOffsetMm;
    float fYEyeballOffsetMm;
    float fFocusRangeImageTime;
    float fFocusRangeOffsetMm;
    float fLensExtOffsetMm;
    unsigned int ulCameraFieldCount;
    double dGazeTimeSec;
    double dAppMarkTimeSec;
    int iAppMarkCount;
    double dReportTimeSec;
} StEgData;

typedef struct {
    void *prgbEyeImage;
    unsigned char bmiEyeImage[1064];
    int iWidth;
    int iHeight;
} StEyeImageInfo;

/* The leading fields of the calibration parameters. */
typedef struct {
    int iNumCalPoints;
    int iCalFixationTimeCounts;
    float fMaxEyeMotion;
    float fMaxCalPointErrorIn;
    float fMaxCalRmsErrorIn;
    int iCalCurDia;
} StEgCalParms;

enum { NO_ERROR = 0, EYEGAZE_ALREADY_RUNNING = 9101, TRACKING_TERMINATED = 9102 };

static int running;
static int calibrated;
static int calibration_points = 9, target_diameter = 3, escape_calibration;
static StEgData data;
static int gaze_found, gaze_x, gaze_y;
static unsigned int field;

/* The user looks at a point of the screen (found = 1), or the camera loses the eyes (found = 0). */
void lc_standin_look(int found, int x, int y)
{
    gaze_found = found;
    gaze_x = x;
    gaze_y = y;
}

int lc_standin_is_calibrated(void) { return calibrated; }
int lc_standin_calibration_points(void) { return calibration_points; }
int lc_standin_target_diameter(void) { return target_diameter; }

/* The user leaves the calibration screen with Escape (escape = 1): no calibration is made. */
void lc_standin_escape_calibration(int escape) { escape_calibration = escape; }

int EgGetVersion(void) { return 20180101; }

int EgInit(StEgControl *control)
{
    if (running)
        return EYEGAZE_ALREADY_RUNNING;
    running = 1;
    memset(&data, 0, sizeof data);
    control->stEgDataPointer = &data;
    control->hEyegaze = &running;
    control->iSamplePerSec = 60;
    control->iNPointsAvailable = 0;
    return NO_ERROR;
}

void *EgEyeImageInit(StEyeImageInfo *info, int reduction)
{
    if (reduction < 1)
        reduction = 1;
    info->iWidth = 640 / reduction;
    info->iHeight = 480 / reduction;
    return info;
}

int EgGetData(StEgControl *control)
{
    if (!running || control->hEyegaze == NULL)
        return TRACKING_TERMINATED;
    data.bGazeVectorFound = gaze_found && calibrated;
    data.iIGaze = gaze_x;
    data.iJGaze = gaze_y;
    data.ulCameraFieldCount = ++field;
    data.dGazeTimeSec = field / 60.0;
    data.dReportTimeSec = data.dGazeTimeSec;
    control->iNPointsAvailable = 0;
    return NO_ERROR;
}

int EgSetCalibrationParms(StEgControl *control, StEgCalParms *parms)
{
    calibration_points = parms->iNumCalPoints;
    target_diameter = parms->iCalCurDia;
    return NO_ERROR;
}

void EgCalibrate2(StEgControl *control, int calAppType)
{
    Dl_info library;
    char path[4096];
    if (!running || control->hEyegaze == NULL || escape_calibration)
        return;
    calibrated = 1;
    if (dladdr((void *)EgCalibrate2, &library) && library.dli_fname != NULL) {
        const char *slash = strrchr(library.dli_fname, '/');
        snprintf(path, sizeof path, "%.*sCalibration.Dat", slash ? (int)(slash + 1 - library.dli_fname) : 0, library.dli_fname);
        FILE *f = fopen(path, "a");
        if (f) {
            fprintf(f, "calibration of %d points\n", calibration_points);
            fclose(f);
        }
    }
}

int EgExit(StEgControl *control)
{
    if (!running)
        return TRACKING_TERMINATED;
    running = 0;
    if (control != NULL)
        control->hEyegaze = NULL;
    return NO_ERROR;
}

void EgEyeImageDisplay(int vis, int x, int y, int width, int height, void *hdc) { }
void EgEyeImageExit(int displayState) { }

int EgErrorNumberToText(int error, char *message, int length)
{
    const char *text = error == EYEGAZE_ALREADY_RUNNING ? "Eyegaze already running"
                     : error == TRACKING_TERMINATED ? "Tracking terminated" : "Unknown error";
    snprintf(message, length, "%s", text);
    return 0;
}
