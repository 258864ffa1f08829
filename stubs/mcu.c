/*
 * Stand-in for the unit's MCU on COM2 (no such hardware here). It talks on its standard
 * input and output, run behind a pty linked as COM2:
 *   socat PTY,link=COM2,raw,echo=0,wait-slave EXEC:"stubs/mcu 1 5 12"
 * It sends the firmware boot stream until a request comes, answers the firmware version
 * request with the three version numbers given, and answers the ISP reset.
 */
#include <poll.h>
#include <stdlib.h>
#include <unistd.h>

static int next_byte(void)
{
    unsigned char c;
    return read(0, &c, 1) == 1 ? c : -1;
}

int main(int argc, char **argv)
{
    unsigned char boot[] = { 0x10, 0xA2, 0x01, 0x10, 0x00, 0x00, 0x00 };
    unsigned char version[] = { 0x10, 0xAA, 0x03, 0, 0, 0, 0x00, 0x00, 0x00 };
    unsigned char reset[] = { 0x10, 0x86, 0x00, 0x00 };
    struct pollfd request = { 0, POLLIN, 0 };
    int c, i;

    if (argc != 4)
        return 2;
    for (i = 0; i < 3; i++)
        version[3 + i] = (unsigned char)atoi(argv[1 + i]);

    while (poll(&request, 1, 100) == 0)
        if (write(1, boot, sizeof boot) != sizeof boot)
            return 1;

    while ((c = next_byte()) >= 0)
    {
        if (c != 0x10)
            continue;
        c = next_byte();
        if (c == 0x84)
        {
            for (i = 0; i < 16; i++)
                next_byte();
            if (write(1, version, sizeof version) != sizeof version)
                return 1;
        }
        else if (c == 0x06 && next_byte() == 0x00 && next_byte() == 0xEA)
        {
            if (write(1, reset, sizeof reset) != sizeof reset)
                return 1;
        }
    }
    return 0;
}
