#!/bin/sh
# Starts the map updater with the stand-ins: the Windows CE host stand-in, the MCU stand-in on
# COM2 and, given screen points ("x y ..."), the touch panel stand-in on COM1 tapping them.
cd "$(dirname "$0")"
socat PTY,link=COM2,raw,echo=0,wait-slave EXEC:"stubs/mcu 1 5 12" &
if [ $# -gt 0 ]; then
    socat PTY,link=COM1,raw,echo=0,wait-slave EXEC:"stubs/touch $*" &
fi
while [ ! -e COM2 ] || { [ $# -gt 0 ] && [ ! -e COM1 ]; }; do sleep 0.1; done
LD_PRELOAD=$PWD/stubs/libcoredll.so LD_LIBRARY_PATH=$PWD/stubs exec mono src/elvarix/bin/Debug/net48/elvarix.exe
