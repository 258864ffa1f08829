#!/usr/bin/env bash
# Installs what is missing, builds the program, the stand-ins and the tests, and runs the tests
# under Xvfb with the Windows CE host stand-in preloaded: one xunit process for each group of
# tests that shares the singletons' unit and card.
set -eu
cd "$(dirname "$0")/.."

need=""
for package in mono-devel xvfb xauth socat libx11-dev libxtst-dev; do
    dpkg -s "$package" > /dev/null 2>&1 || need="$need $package"
done
if [ -n "$need" ]; then
    sudo=""
    [ "$(id -u)" = 0 ] || sudo=sudo
    $sudo apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -qq $need
fi

gcc -shared -fPIC -O2 -Wall -o stubs/libcoredll.so stubs/coredll.c -ldl -lX11 -lXtst
gcc -O2 -Wall -o stubs/mcu stubs/mcu.c
gcc -O2 -Wall -o stubs/touch stubs/touch.c
mcs -out:stubs/deviceid.exe stubs/DeviceId.cs
dotnet build -nologo -v quiet src/elvarix/elvarix.csproj
dotnet build -nologo -v quiet tests/elvarix.Tests/elvarix.Tests.csproj

console=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
stubs=$PWD/stubs
cd tests/elvarix.Tests/bin/Debug/net48
for group in Simulator OtherModel WithoutPolnav6 UnitMode; do
    echo "== tests: $group"
    xvfb-run -a -s "-screen 0 800x480x24" env LD_PRELOAD="$stubs/libcoredll.so" LD_LIBRARY_PATH="$stubs" \
        mono "$console" elvarix.Tests.dll -parallel none -trait "Process=$group"
done
