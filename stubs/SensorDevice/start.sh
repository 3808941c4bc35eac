#!/bin/sh
# Starts the stand-in sensor (a device that cannot be had here) of the model named by the first
# argument (VN-100, the default, VN-200 or VN-300) behind a pseudo-terminal made by socat, linked at
# $PORT (default /dev/ttyUSB1, a name that Mono's SerialPort.GetPortNames lists). The settings it
# saves on "write settings" are kept in $SAVED (default settings-<model>.txt beside this script).
# $SERIAL sets its serial number (default: one for each model), so that sensors started together differ.
# Needs the solution built (dotnet build) and socat.
here=$(cd "$(dirname "$0")" && pwd)
MODEL=${1:-VN-100}
PORT=${PORT:-/dev/ttyUSB1}
SAVED=${SAVED:-$here/settings-$MODEL.txt}
exec socat pty,raw,echo=0,link="$PORT" EXEC:"mono $here/bin/Debug/net48/SensorDevice.exe $MODEL $SAVED $SERIAL"
