#!/bin/bash
# Builds the site and serves web/ on http://127.0.0.1:8080/ until stopped.
# With a command, runs it while the site is up, then stops: ./start.sh dotnet test tests
cd "$(dirname "$0")" || exit
dotnet build EvdeLio.csproj || exit
[ -f web/App_Data/FileDB.sdf ] || sqlite3 web/App_Data/FileDB.sdf < web/App_Data/FileDB.sql || exit
trap 'kill $(jobs -p) 2>/dev/null' EXIT
fastcgi-mono-server4 /applications=/:"$PWD/web" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD" -c nginx.conf -g 'daemon off;' -e stderr &
if [ $# = 0 ]; then wait; else sleep 2; "$@"; fi
