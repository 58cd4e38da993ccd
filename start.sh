#!/usr/bin/env bash
# Starts the GData server replacement from stubs/server on a free loopback port, then the program
# under Mono with http_proxy pointing at it (inside Xvfb when there is no display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q stubs/server/GDataServer.csproj
dotnet build -nologo -v q src/YouTubeViewer.csproj
gcc -shared -fPIC -o src/bin/Debug/net48/libuser32.so stubs/user32/user32.c
log=$(mktemp)
mono stubs/server/bin/Debug/net48/GDataServer.exe 0 > "$log" &
server=$!
trap 'kill $server; rm -f "$log"' EXIT
until grep -q listening "$log"; do kill -0 $server; sleep 0.2; done
export http_proxy="http://127.0.0.1:$(grep -o '[0-9]*$' "$log")"
if [ -n "${DISPLAY:-}" ]; then
	mono src/bin/Debug/net48/YouTubeViewer.exe
else
	xvfb-run -a -s "-screen 0 1600x1000x24" mono src/bin/Debug/net48/YouTubeViewer.exe
fi
