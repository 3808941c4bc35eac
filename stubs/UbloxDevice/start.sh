#!/bin/sh
# Starts the stand-in u-blox GPS receiver (a device that cannot be had here) behind a pseudo-terminal
# made by socat, linked at $PORT (default /dev/ttyUSB2, a name that Mono's SerialPort.GetPortNames
# lists). It sends UBX NAV-SOL frames 5 times a second and ignores what it receives.
# Needs the solution built (dotnet build) and socat.
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-/dev/ttyUSB2}
exec socat pty,raw,echo=0,link="$PORT" EXEC:"mono $here/bin/Debug/net48/UbloxDevice.exe"
