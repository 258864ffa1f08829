/*
 * Stand-in for the unit's touch panel on COM1 (no such hardware here). It writes on its
 * standard output, run behind a pty linked as COM1:
 *   socat PTY,link=COM1,raw,echo=0,wait-slave EXEC:"stubs/touch 399 319"
 * It taps each screen point given (x y pairs on an 800x480 screen), two seconds apart: a
 * down packet and an up packet of contact 0x41, coordinates on a 2047 panel as
 * MTouch.GetTouch decodes them. Then it keeps the line open until the port is closed.
 */
#include <stdlib.h>
#include <unistd.h>

static int send_packet(int down, int x, int y)
{
    unsigned char packet[6];
    packet[0] = (unsigned char)(0xA0 | down);   /* packet, contact id follows, touch down */
    packet[1] = (unsigned char)(x >> 7);
    packet[2] = (unsigned char)(x & 0x7F);
    packet[3] = (unsigned char)(y >> 7);
    packet[4] = (unsigned char)(y & 0x7F);
    packet[5] = 0x41;
    return write(1, packet, sizeof packet) == sizeof packet;
}

int main(int argc, char **argv)
{
    char c;
    int i;

    for (i = 1; i + 1 < argc; i += 2)
    {
        /* the smallest panel values that MTouch maps back onto the point */
        int x = (atoi(argv[i]) * 2047 + 799) / 800;
        int y = 2047 - (atoi(argv[i + 1]) * 2047 + 479) / 480;
        sleep(2);
        if (!send_packet(1, x, y))
            return 1;
        usleep(100000);
        if (!send_packet(0, x, y))
            return 1;
    }
    while (read(0, &c, 1) > 0)
        ;
    return 0;
}
