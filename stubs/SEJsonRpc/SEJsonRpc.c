/*
 * Stand-in for Smart Eye's JSON-RPC client library (SEJsonRpc.dll) and, behind it, the Smart Eye tracker
 * server and its camera (a device): the calls of the eye gaze driver. Each request is answered at once with
 * the server's JSON answer. The server keeps its world model, tracking state, illumination mode, profile and
 * calibration samples, and sends the UDP data streams the driver opens: one packet each time a test says
 * where the user looks (se_standin_look), with the data the stream's specification names, encoded as the
 * stream's big-endian wire format. While it collects a calibration target's samples, each gaze is a sample:
 * a target is graded by the angles, seen from the user's head, between its gaze samples and the target
 * (through the world model's screen), on top of the tracker's own error.
 */
#include <arpa/inet.h>
#include <math.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

typedef struct { int requestId; int requestStatus; intptr_t requestError; intptr_t jsonResponse; } SEJsonRpcRequestResult;
typedef void (*seFunctionCallback)(int, void *, void *);
typedef void (*seNotificationCallback)(const char *, const char *, void *);
typedef void (*seCallback)(void *);

enum { OK = 0, FAILED = 1 };
enum { State_stopped = 256, State_not_stopped = 257, ProfileLoadFileNotFound = 20481, NotEnoughCalibrationData = 12305 };

/* The ids of the data on the wire (the driver's SEOutputDataId). */
static const char *data_names[] = { "", "FrameNumber", "HeadPosition", "LeftGazeOrigin", "RightGazeOrigin", "LeftGazeDirectionQ",
    "RightGazeDirectionQ", "LeftEyelidState", "RightEyelidState", "LeftPupilDiameter", "RightPupilDiameter", "LeftEyePosition",
    "RightEyePosition", "EstimatedLeftGazeOrigin", "EstimatedRightGazeOrigin", "EstimatedLeftEyePosition", "EstimatedRightEyePosition",
    "ClosestWorldIntersection", "FilteredClosestWorldIntersection", "LeftClosestWorldIntersection", "RightClosestWorldIntersection",
    "FilteredLeftClosestWorldIntersection", "FilteredRightClosestWorldIntersection", "Blink" };
#define DATA_COUNT 24

#define MAX_STREAMS 4
static struct { int port; int ids[DATA_COUNT]; int count; } streams[MAX_STREAMS];
static int handle_token, tracking, illumination_mode, reflex_mode, request_id;
static char world_model[4096] = "Screen : {\n  name = AI-XSingleScreen\n  lowerMiddle = 0, 0.008, -0.005\n  xAxis = 1, 0, 0\n  yAxis = 0, 0.96, 0.27\n  size = 0.344, 0.194\n  resolution = 1920, 1080\n}";
static char profile[1024];
static seNotificationCallback notification_callbacks[16];
static const char *notification_names[] = { "trackingStarted", "trackingStopped", "endOfMovie", "collectSampleStarted", "collectSamplesStopped",
    "calibrationFailed", "calibrationApplied", "calibratonCleared", "recordingStarted", "recordingStopped", "recordingError", "illuminationModeSet" };
#define MAX_TARGETS 32
/* Each target's samples: how many gazes were on the screen and off it, and the angles (degrees) of those on the screen
 * from the target, summed and squared; the target being collected, or -1. */
static struct { int on, off; double target[3], sum, sum2; } target_samples[MAX_TARGETS];
static int collecting = -1;
static int looking;
static double look_x, look_y, look_distance = 0.65;
static int eyes_open = 1;
static unsigned int frame;

static __thread char answer[8192];

static SEJsonRpcRequestResult respond(const char *format, ...)
{
    SEJsonRpcRequestResult r = { ++request_id, OK, 0, 0 };
    char body[7000];
    va_list args;
    va_start(args, format);
    vsnprintf(body, sizeof body, format, args);
    va_end(args);
    snprintf(answer, sizeof answer, "{\"jsonrpc\":\"2.0\",\"id\":%d,\"result\":%s}", r.requestId, body);
    r.jsonResponse = (intptr_t)answer;
    return r;
}

/* The request went through and the server answered with an error. */
static SEJsonRpcRequestResult fail(int code, const char *message)
{
    SEJsonRpcRequestResult r = { ++request_id, OK, 0, 0 };
    snprintf(answer, sizeof answer, "{\"jsonrpc\":\"2.0\",\"id\":%d,\"error\":{\"code\":%d,\"message\":\"%s\"}}", r.requestId, code, message);
    r.jsonResponse = (intptr_t)answer;
    return r;
}

static SEJsonRpcRequestResult not_connected(void)
{
    SEJsonRpcRequestResult r = { ++request_id, FAILED, 0, 0 };
    return r;
}

static void notify(int notification)
{
    if (notification_callbacks[notification])
        notification_callbacks[notification](notification_names[notification], "{}", NULL);
}

SEJsonRpcRequestResult seInitialize(void **handle, const char *host, int port, seCallback disconnected, void *dc, seCallback connected, void *cc)
{
    if (strcmp(host, "127.0.0.1") != 0 || port != 8100)
        return not_connected();
    *handle = &handle_token;
    return respond("{}");
}

void seFree(void *handle) { }

#define CHECK(handle) if ((handle) != &handle_token) return not_connected()

SEJsonRpcRequestResult seGetWorldModel(void *h, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    char escaped[6000], *o = escaped;
    for (const char *p = world_model; *p && o < escaped + sizeof escaped - 3; p++) {
        if (*p == '\n') { *o++ = '\\'; *o++ = 'n'; }
        else if (*p == '"') { *o++ = '\\'; *o++ = '"'; }
        else *o++ = *p;
    }
    *o = 0;
    return respond("{\"WorldModel\":\"%s\"}", escaped);
}

SEJsonRpcRequestResult seSetWorldModel(void *h, const char *model, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    if (strstr(model, "Screen : {") == NULL)
        return fail(45060, "WorldModelInvalid");
    snprintf(world_model, sizeof world_model, "%s", model);
    return respond("{}");
}

SEJsonRpcRequestResult seGetState(void *h, seFunctionCallback cb, void *ctx) { CHECK(h); return respond("{\"State\":%d}", tracking ? 1 : 0); }

SEJsonRpcRequestResult seStartTracking(void *h, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    if (tracking) return fail(State_not_stopped, "State not stopped");
    tracking = 1;
    notify(0);
    return respond("{}");
}

SEJsonRpcRequestResult seStopTracking(void *h, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    if (!tracking) return fail(State_stopped, "State stopped");
    tracking = 0;
    notify(1);
    return respond("{}");
}

SEJsonRpcRequestResult seGetIlluminationMode(void *h, seFunctionCallback cb, void *ctx) { CHECK(h); return respond("{\"IlluminationMode\":%d}", illumination_mode); }

SEJsonRpcRequestResult seSetIlluminationMode(void *h, int mode, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    if (mode < 0 || mode > 3) return fail(524288, "IlluminationModeNotSupported");
    illumination_mode = mode;
    notify(11);
    return respond("{}");
}

SEJsonRpcRequestResult seSetReflexReductionMode(void *h, int mode, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    if (tracking) return fail(State_not_stopped, "State not stopped");
    reflex_mode = mode;
    return respond("{}");
}

SEJsonRpcRequestResult seClearProfile(void *h, seFunctionCallback cb, void *ctx) { CHECK(h); profile[0] = 0; return respond("{}"); }

SEJsonRpcRequestResult seSaveProfile(void *h, const char *path, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    FILE *f = fopen(path, "w");
    if (!f) return fail(20485, "ProfileFailedToWriteFile");
    fprintf(f, "%s", profile[0] ? profile : "uncalibrated");
    fclose(f);
    return respond("{}");
}

SEJsonRpcRequestResult seLoadProfile(void *h, const char *path, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    FILE *f = fopen(path, "r");
    if (!f) return fail(ProfileLoadFileNotFound, "ProfileLoadFileNotFound");
    size_t n = fread(profile, 1, sizeof profile - 1, f);
    profile[n] = 0;
    fclose(f);
    return respond("{}");
}

SEJsonRpcRequestResult seSubscribeToNotification(void *h, const char *name, seNotificationCallback callback, void *ctx)
{
    CHECK(h);
    for (int i = 0; i < 12; i++)
        if (strcmp(name, notification_names[i]) == 0) { notification_callbacks[i] = callback; return respond("{}"); }
    return fail(65536, "NotificationDefaultError");
}

SEJsonRpcRequestResult seUnsubscribeToNotification(void *h, const char *name)
{
    CHECK(h);
    for (int i = 0; i < 12; i++)
        if (strcmp(name, notification_names[i]) == 0) { notification_callbacks[i] = NULL; return respond("{}"); }
    return fail(65538, "NotificationUnsubscribeNotSubscribing");
}

SEJsonRpcRequestResult seOpenDataStreamUDP(void *h, int port, const char *spec, const char *client, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    for (int s = 0; s < MAX_STREAMS; s++) {
        if (streams[s].port != 0) continue;
        streams[s].port = port;
        streams[s].count = 0;
        char copy[1024];
        snprintf(copy, sizeof copy, "%s", spec);
        for (char *name = strtok(copy, ";"); name; name = strtok(NULL, ";"))
            for (int id = 1; id < DATA_COUNT; id++)
                if (strcmp(name, data_names[id]) == 0) streams[s].ids[streams[s].count++] = id;
        return respond("{}");
    }
    return fail(40961, "DataStreamUDPOpenFailed");
}

SEJsonRpcRequestResult seCloseDataStreamUDP(void *h, int port, const char *client, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    for (int s = 0; s < MAX_STREAMS; s++)
        if (streams[s].port == port) { streams[s].port = 0; return respond("{}"); }
    return fail(40968, "DataStreamUDPDoesNotExist");
}

/* Numbers of the world model's main screen (its first block): the values after "name =". */
static void screen_value(const char *name, double *values, int count)
{
    char key[32];
    snprintf(key, sizeof key, "%s =", name);
    const char *p = strstr(world_model, key);
    for (int i = 0; p && i < count; i++) {
        char *end;
        values[i] = strtod(p + (i == 0 ? strlen(key) : 1), &end);
        p = end;
    }
}

/* Where a pixel of the screen lies in the world (metres). */
static void screen_to_world(double x, double y, double world[3])
{
    double lower_middle[3] = { 0 }, x_axis[3] = { 1, 0, 0 }, y_axis[3] = { 0, 1, 0 }, size[2] = { 1, 1 }, resolution[2] = { 1, 1 };
    screen_value("lowerMiddle", lower_middle, 3);
    screen_value("xAxis", x_axis, 3);
    screen_value("yAxis", y_axis, 3);
    screen_value("size", size, 2);
    screen_value("resolution", resolution, 2);
    double x_length = sqrt(x_axis[0] * x_axis[0] + x_axis[1] * x_axis[1] + x_axis[2] * x_axis[2]);
    double y_length = sqrt(y_axis[0] * y_axis[0] + y_axis[1] * y_axis[1] + y_axis[2] * y_axis[2]);
    double u = (x / resolution[0] - 0.5) * size[0], v = (1 - y / resolution[1]) * size[1];
    for (int i = 0; i < 3; i++)
        world[i] = lower_middle[i] + u * x_axis[i] / x_length + v * y_axis[i] / y_length;
}

/* A gaze sample of the target being collected: where the user looks now, as the angle from the target. */
static void sample(void)
{
    if (collecting < 0) return;
    if (!(looking && eyes_open)) { target_samples[collecting].off++; return; }
    double head[3] = { 0, 0, look_distance }, gaze[3], dot = 0, gg = 0, tt = 0;
    screen_to_world(look_x, look_y, gaze);
    for (int i = 0; i < 3; i++) {
        double g = gaze[i] - head[i], t = target_samples[collecting].target[i] - head[i];
        dot += g * t;
        gg += g * g;
        tt += t * t;
    }
    double angle = acos(fmax(-1, fmin(1, dot / sqrt(gg * tt)))) * 180 / M_PI;
    target_samples[collecting].on++;
    target_samples[collecting].sum += angle;
    target_samples[collecting].sum2 += angle * angle;
}

/* A target's accuracy (mean angle off) and spread (standard deviation) in degrees, with the tracker's own 0.5 and 0.2
 * degrees; 0 when no gaze fell on the screen. */
static int grade(int target, double *accuracy, double *spread)
{
    int n = target_samples[target].on;
    if (n == 0) return 0;
    double mean = target_samples[target].sum / n, variance = target_samples[target].sum2 / n - mean * mean;
    *accuracy = sqrt(mean * mean + 0.5 * 0.5);
    *spread = sqrt(fmax(0, variance) + 0.2 * 0.2);
    return 1;
}

SEJsonRpcRequestResult seClearAllTargetSamples(void *h, seFunctionCallback cb, void *ctx) { CHECK(h); memset(target_samples, 0, sizeof target_samples); return respond("{}"); }

SEJsonRpcRequestResult seClearTargetSamples(void *h, int target, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    if (target < 0 || target >= MAX_TARGETS) return fail(12292, "GazeCalibrationCollectionDoesNotExist");
    memset(&target_samples[target], 0, sizeof target_samples[target]);
    return respond("{}");
}

SEJsonRpcRequestResult seStartCollectSamplesWCS(void *h, int target, double x, double y, double z, int timeout, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    if (!tracking) return fail(8195, "SystemNotInTrackingState");
    if (target < 0 || target >= MAX_TARGETS) return fail(12291, "GazeCalibrationCalibrationPointNotFoundInWorldModel");
    memset(&target_samples[target], 0, sizeof target_samples[target]);
    target_samples[target].target[0] = x;
    target_samples[target].target[1] = y;
    target_samples[target].target[2] = z;
    collecting = target;
    sample();
    return respond("{}");
}

SEJsonRpcRequestResult seStopCollectSamples(void *h, seFunctionCallback cb, void *ctx) { CHECK(h); collecting = -1; return respond("{}"); }

SEJsonRpcRequestResult seCalibrateGaze(void *h, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    int any = 0;
    for (int i = 0; i < MAX_TARGETS; i++) {
        if (target_samples[i].off > 0 && target_samples[i].on == 0) return fail(NotEnoughCalibrationData, "GazeCalibrationNotEnoughCalibrationData");
        any |= target_samples[i].on > 0;
    }
    if (!any) return fail(NotEnoughCalibrationData, "GazeCalibrationNotEnoughCalibrationData");
    snprintf(profile, sizeof profile, "calibrated");
    return respond("{}");
}

SEJsonRpcRequestResult seApplyGazeCalibration(void *h, seFunctionCallback cb, void *ctx) { CHECK(h); notify(6); return respond("{}"); }

SEJsonRpcRequestResult seRetrieveTargetStatistics(void *h, int target, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    if (target < 0 || target >= MAX_TARGETS || target_samples[target].on + target_samples[target].off == 0) return fail(12292, "GazeCalibrationCollectionDoesNotExist");
    double accuracy, spread;
    if (grade(target, &accuracy, &spread))
        return respond("{\"targetId\":%d,\"stdDev\":[%.4f,%.4f],\"accuracy\":[%.4f,%.4f]}", target, spread, spread, accuracy, accuracy);
    return respond("{\"targetId\":%d,\"stdDev\":[-1.0,-1.0],\"accuracy\":[180.0,180.0]}", target);
}

/* The calibration's results: the mean of its targets'. */
SEJsonRpcRequestResult seRetrieveCalibrationResults(void *h, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    double accuracy, spread, accuracy_sum = 0, spread_sum = 0;
    int graded = 0;
    for (int i = 0; i < MAX_TARGETS; i++)
        if (grade(i, &accuracy, &spread)) { accuracy_sum += accuracy; spread_sum += spread; graded++; }
    if (graded == 0) return respond("{\"stdDev\":[-1.0,-1.0],\"accuracy\":[180.0,180.0]}");
    return respond("{\"stdDev\":[%.4f,%.4f],\"accuracy\":[%.4f,%.4f]}", spread_sum / graded, spread_sum / graded, accuracy_sum / graded, accuracy_sum / graded);
}

SEJsonRpcRequestResult seGetCameraImage(void *h, int index, float scale, seFunctionCallback cb, void *ctx)
{
    CHECK(h);
    /* A 2x2 grey image. */
    return respond("{\"cameraIndex\":%d,\"width\":2,\"height\":2,\"stride\":2,\"imageData\":\"gICAgA==\"}", index);
}

SEJsonRpcRequestResult seShutdown(void *h, seFunctionCallback cb, void *ctx) { CHECK(h); tracking = 0; return respond("{}"); }

/* --- The data streams --- */
static unsigned char *put16(unsigned char *p, unsigned int v) { uint16_t n = htons((uint16_t)v); memcpy(p, &n, 2); return p + 2; }
static unsigned char *put32(unsigned char *p, unsigned int v) { uint32_t n = htonl(v); memcpy(p, &n, 4); return p + 4; }
static unsigned char *putd(unsigned char *p, double v) { uint64_t bits; memcpy(&bits, &v, 8); p = put32(p, (uint32_t)(bits >> 32)); return put32(p, (uint32_t)bits); }
static unsigned char *put3(unsigned char *p, double x, double y, double z) { return putd(putd(putd(p, x), y), z); }

static unsigned char *put_content(unsigned char *p, int id)
{
    double eye_x = id % 2 ? -0.03 : 0.03;
    switch (id) {
    case 1: case 23: return put32(p, frame);
    case 7: case 8: *p++ = looking ? (eyes_open ? 1 : 2) : 0; return p;
    case 5: case 6: return putd(p, looking && eyes_open ? 0.9 : 0.0);
    case 9: case 10: return putd(p, 0.004);
    case 2: return put3(p, 0, 0, looking ? look_distance : 0);
    case 3: case 4: case 11: case 12: case 13: case 14: case 15: case 16:
        return put3(p, (id % 2 ? -0.03 : 0.03), 0, looking ? look_distance : 0);
    default: {
        /* World intersections: the screen, where the user looks (pixels of the screen object). */
        int hit = looking && eyes_open;
        p = put16(p, hit ? 1 : 0);
        if (hit) {
            p = put3(p, eye_x, 0.1, 0);
            p = put3(p, look_x, look_y, 0);
            const char *name = "AI-XSingleScreen";
            p = put16(p, (unsigned int)strlen(name));
            memcpy(p, name, strlen(name));
            p += strlen(name);
        }
        return p;
    }
    }
}

/* The user looks at a point of the screen (pixels) from a distance (metres), eyes open or closed; or away. */
void se_standin_look(int onScreen, double x, double y, double distance, int eyesOpen)
{
    looking = onScreen;
    look_x = x;
    look_y = y;
    look_distance = distance;
    eyes_open = eyesOpen;
    if (!tracking) return;
    sample();
    frame++;
    int sock = socket(AF_INET, SOCK_DGRAM, 0);
    if (sock < 0) return;
    for (int s = 0; s < MAX_STREAMS; s++) {
        if (streams[s].port == 0) continue;
        unsigned char packet[2048], *p = packet + 8;
        for (int i = 0; i < streams[s].count; i++) {
            unsigned char *sub = p;
            p = put_content(p + 4, streams[s].ids[i]);
            put16(sub, streams[s].ids[i]);
            put16(sub + 2, (unsigned int)(p - sub - 4));
        }
        put32(packet, 0x53457044);
        put16(packet + 4, 4);
        put16(packet + 6, (unsigned int)(p - packet - 8));
        struct sockaddr_in to = { 0 };
        to.sin_family = AF_INET;
        to.sin_port = htons((uint16_t)streams[s].port);
        to.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
        sendto(sock, packet, (size_t)(p - packet), 0, (struct sockaddr *)&to, sizeof to);
    }
    close(sock);
}

int se_standin_is_tracking(void) { return tracking; }
int se_standin_illumination_mode(void) { return illumination_mode; }
int se_standin_reflex_mode(void) { return reflex_mode; }
