#!/bin/sh
# Starts the stand-in bootloader device (a device that cannot be had here) behind a
# pseudo-terminal made by socat, linked at $PORT (default /dev/ttyUSB0, a name that Mono's
# SerialPort.GetPortNames lists). Accepted records go to $OUT. Pass --firmware to start the device
# in firmware mode. Needs the solution built (dotnet build) and socat.
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-/dev/ttyUSB0}
OUT=${OUT:-$here/programmed.vnx}
exec socat pty,raw,echo=0,link="$PORT" EXEC:"mono $here/bin/Debug/net48/BootloaderDevice.exe $OUT $*"
