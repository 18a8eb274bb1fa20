/*
 * Stand-in for Irisbond's tracker library (IrisbondAPI.dll for the Duo; built again as IrisbondHiruAPI.dll for
 * the Hiru) and its tracker (a device): the calls the eye gaze driver makes up to starting the tracker. A
 * tracker is present while irisbond_standin_plug(1). The library checks the licence key it is given and knows
 * no valid key, so starting the tracker always answers INVALID_LICENSE, as for an unlicensed tracker.
 */
#include <stdbool.h>
#include <string.h>

enum { START_OK = 0, NO_CAMERA = 1, INVALID_LICENSE = 5 };
enum { TRACKER_NOT_DETECTED = -1, SUCCESS = 0 };

static int plugged, started, licence_given;

void irisbond_standin_plug(int pluggedIn) { plugged = pluggedIn; }
int irisbond_standin_licence_given(void) { return licence_given; }

bool trackerIsPresent(void) { return plugged; }
int checkTrackerConnection(void) { return plugged ? SUCCESS : TRACKER_NOT_DETECTED; }

void setLicense(const char *license) { licence_given = license != NULL && license[0] != '\0'; }

int start(void)
{
    if (!plugged)
        return NO_CAMERA;
    return INVALID_LICENSE;
}

void stop(void) { started = 0; }
