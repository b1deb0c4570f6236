#!/usr/bin/env bash
# Parkza: "./run.sh test" builds the game and runs its tests, "./run.sh" (or "./run.sh start") starts the game,
# "./run.sh maptest" starts the map-test example.
# Installs the Debian packages this machine lacks, and starts Xvfb where no display is set.
set -euo pipefail
cd "$(dirname "$0")"
need=""
for p in xvfb libgl1-mesa-dri libsdl2-2.0-0 libopenal1 libopenal-dev libfreeimage-dev libfreetype-dev ffmpeg fonts-dejavu-core fontconfig; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
for tool in ffmpeg ffprobe; do
  command -v "mgcb-$tool" >/dev/null || ln -sf "$(command -v $tool)" "/usr/local/bin/mgcb-$tool"
done
if [ -z "${DISPLAY:-}" ]; then
  export DISPLAY=:99
  if [ ! -e /tmp/.X11-unix/X99 ]; then
    Xvfb :99 -screen 0 1280x720x24 >/dev/null 2>&1 &
    sleep 2
  fi
fi
export ALSOFT_DRIVERS=null
case "${1:-start}" in
  test)
    dotnet test tests/Parkza.Tests.csproj --blame-hang-timeout 10m ;;
  start)
    dotnet build src/Parkza.csproj
    cd src/bin/Debug/net8.0
    PARKZA_GAMEPADS="${PARKZA_GAMEPADS:-2}" exec dotnet Parkza.dll ;;
  maptest)
    dotnet build examples/MapTest/MapTest.csproj
    cd examples/MapTest/bin/Debug/net8.0
    PARKZA_GAMEPADS="${PARKZA_GAMEPADS:-2}" exec dotnet MapTest.dll ;;
esac
