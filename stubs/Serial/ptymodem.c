// Stand-in for the modem-control lines (DTR, RTS, CTS, DSR, CD) of a serial port, for a
// pseudo-terminal pair (socat) in the place of a serial cable: Mono's SerialPort sets DTR and RTS
// when it opens a port, which a pseudo-terminal refuses (ENOTTY). Preloaded into mono, this keeps
// the lines a pseudo-terminal cannot hold and reports the peer ready (CTS, DSR, CD).
//   gcc -shared -fPIC -o ptymodem.so stubs/Serial/ptymodem.c -ldl
//   LD_PRELOAD=$PWD/ptymodem.so mono ...
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines[4096];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    int *arg = va_arg(ap, int *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real(fd, request, arg);
    if (result == -1 && errno == ENOTTY && fd >= 0 && fd < 4096)
    {
        switch (request)
        {
        case TIOCMGET: *arg = lines[fd] | TIOCM_CTS | TIOCM_DSR | TIOCM_CD; return 0;
        case TIOCMSET: lines[fd] = *arg; return 0;
        case TIOCMBIS: lines[fd] |= *arg; return 0;
        case TIOCMBIC: lines[fd] &= ~*arg; return 0;
        }
    }
    return result;
}
