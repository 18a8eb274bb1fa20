/* Stand-in for Irisbond's Hiru library (IrisbondHiruAPI.dll): the same library as the Duo's stand-in. */
#include "../IrisbondAPI/IrisbondAPI.c"
