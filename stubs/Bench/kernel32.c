/* Stand-in for the two kernel32 calls that BelradorFtdi makes to check that FTDI's driver is
   installed. LoadLibrary answers the bench's stand-in driver, FTD2XX.DLL, with a handle and any
   other name with NULL. */
#include <strings.h>

static int stand_in_driver;

void *LoadLibrary(const char *name)
{
    return name != 0 && strcasecmp(name, "FTD2XX.DLL") == 0 ? &stand_in_driver : 0;
}

int FreeLibrary(void *handle)
{
    return handle == &stand_in_driver;
}
