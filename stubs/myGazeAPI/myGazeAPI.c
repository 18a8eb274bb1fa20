/*
 * Stand-in for the myGaze tracker library (myGazeAPI.dll) and its tracking server (a device): the calls the
 * eye gaze driver makes up to starting the server. The library checks the licence key it is given and knows
 * no valid key, so starting answers ERR_LICENSE_EXPIRED, as an evaluation tracker whose evaluation has ended.
 */
#include <string.h>

enum { RET_SUCCESS = 1, ERR_CONNECTION_NOT_ESTABLISHED = 101, ERR_LICENSE_EXPIRED = 251 };

static int licence_given;

int mygaze_standin_licence_given(void) { return licence_given; }

int iV_SetLicense(const char *key)
{
    licence_given = key != NULL && key[0] != '\0';
    return RET_SUCCESS;
}

int iV_Start(void) { return ERR_LICENSE_EXPIRED; }
int iV_PauseEyetracking(void) { return ERR_CONNECTION_NOT_ESTABLISHED; }
int iV_Disconnect(void) { return RET_SUCCESS; }
int iV_Quit(void) { return RET_SUCCESS; }
