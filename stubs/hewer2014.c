/* Stand-in for the Hewer engine library (hewer2014_x64.dll / hewer2014_x86.dll),
   which is outside code and can't be had here. It exports the three members
   Program.cs calls; while the engine is open it answers each command with the
   line it received, and NULL before open and after close.
   Build: gcc -shared -fPIC -o hewer2014_x64.dll stubs/hewer2014.c */
#include <stdio.h>

static int opened;
static char reply[4096];

void open(void)
{
    opened = 1;
}

void close(void)
{
    opened = 0;
}

const char *command(const char *line)
{
    if (!opened)
        return NULL;
    snprintf(reply, sizeof reply, "%s", line);
    return reply;
}
