/*
 * Stand-in for the Windows CE host (coredll.dll) under Mono on Linux. Built to
 * stubs/libcoredll.so, it is both preloaded (LD_PRELOAD) and found by Mono's DllImport.
 *  - File paths: a path holding a '\' starts at '/' from its drive ("d:\") or root-relative
 *    part ("/\"), and every '\' becomes '/', for the libc file calls that Mono makes.
 *  - Serial lines: Mono asks a pseudo-terminal for its modem lines, which a pty lacks;
 *    those two requests are answered for a pty.
 *  - coredll: X has no taskbar (FindWindow finds none, ShowWindow shows nothing); the
 *    cursor and the left button go to the X display through XTest.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <unistd.h>
#include <utime.h>
#include <X11/Xlib.h>
#include <X11/extensions/XTest.h>

static const char *fix(const char *path, char *buf)
{
    const char *p, *start = path;
    char *q;

    if (path == NULL || strchr(path, '\\') == NULL)
        return path;
    for (p = path; *p; p++)
    {
        if (p != path && p[-1] != '/')
            continue;
        if (isalpha((unsigned char)p[0]) && p[1] == ':' && p[2] == '\\')
        {
            start = p + 2;
            break;
        }
        if (p[0] == '\\')
        {
            start = p;
            break;
        }
    }
    snprintf(buf, PATH_MAX, "%s", start);
    for (q = buf; *q; q++)
        if (*q == '\\')
            *q = '/';
    return buf;
}

#define REAL(name) static __typeof__(name) *real; char buf[PATH_MAX]; \
    if (real == NULL) real = (__typeof__(name) *)dlsym(RTLD_NEXT, #name)

int open(const char *path, int flags, ...)
{
    va_list ap;
    mode_t mode;
    REAL(open);
    va_start(ap, flags);
    mode = va_arg(ap, mode_t);
    va_end(ap);
    return real(fix(path, buf), flags, mode);
}

int stat(const char *path, struct stat *st) { REAL(stat); return real(fix(path, buf), st); }
int lstat(const char *path, struct stat *st) { REAL(lstat); return real(fix(path, buf), st); }
int access(const char *path, int mode) { REAL(access); return real(fix(path, buf), mode); }
int mkdir(const char *path, mode_t mode) { REAL(mkdir); return real(fix(path, buf), mode); }
int rmdir(const char *path) { REAL(rmdir); return real(fix(path, buf)); }
int unlink(const char *path) { REAL(unlink); return real(fix(path, buf)); }
DIR *opendir(const char *path) { REAL(opendir); return real(fix(path, buf)); }
int chmod(const char *path, mode_t mode) { REAL(chmod); return real(fix(path, buf), mode); }
int utime(const char *path, const struct utimbuf *t) { REAL(utime); return real(fix(path, buf), t); }
int utimes(const char *path, const struct timeval t[2]) { REAL(utimes); return real(fix(path, buf), t); }

int rename(const char *from, const char *to)
{
    char to_buf[PATH_MAX];
    REAL(rename);
    return real(fix(from, buf), fix(to, to_buf));
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    static int modem_lines;
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (real == NULL)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    ret = real(fd, request, arg);
    if (ret < 0 && errno == ENOTTY && isatty(fd))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = modem_lines;
            return 0;
        }
        if (request == TIOCMSET)
        {
            modem_lines = *(int *)arg;
            return 0;
        }
    }
    return ret;
}

void *FindWindow(const char *class_name, const char *window_name)
{
    return NULL;
}

int ShowWindow(void *hwnd, int cmd_show)
{
    return 0;
}

static Display *display(void)
{
    static Display *dpy;
    if (dpy == NULL)
        dpy = XOpenDisplay(NULL);
    return dpy;
}

int SetCursorPos(int x, int y)
{
    Display *dpy = display();
    if (dpy == NULL)
        return 0;
    XTestFakeMotionEvent(dpy, -1, x, y, CurrentTime);
    XFlush(dpy);
    return 1;
}

#define MOUSE_MOVE 0x0001
#define MOUSE_LEFTDOWN 0x0002
#define MOUSE_LEFTUP 0x0004

void mouse_event(unsigned int flags, unsigned int dx, unsigned int dy, unsigned int data, void *extra)
{
    Display *dpy = display();
    if (dpy == NULL)
        return;
    if (flags & MOUSE_MOVE)
        XTestFakeRelativeMotionEvent(dpy, (int)dx, (int)dy, CurrentTime);
    if (flags & MOUSE_LEFTDOWN)
        XTestFakeButtonEvent(dpy, 1, True, CurrentTime);
    if (flags & MOUSE_LEFTUP)
        XTestFakeButtonEvent(dpy, 1, False, CurrentTime);
    XFlush(dpy);
}
