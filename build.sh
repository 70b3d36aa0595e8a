#!/usr/bin/env bash
# Builds the solution and runs the tests (./build.sh test), or starts the DDP Engineering Desktop (./build.sh ddp).
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v mono >/dev/null 2>&1 || need+=(mono-complete)
command -v xvfb-run >/dev/null 2>&1 || need+=(xvfb xauth)
command -v gcc >/dev/null 2>&1 || need+=(gcc)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
export MONO_IOMAP=all

mkdir -p stubs/win32/bin && gcc -shared -fPIC -O2 -Wall -o stubs/win32/bin/libwin32stub.so stubs/win32/win32stub.c
dotnet build "${SOLUTION:-SensorStudio2AndDDP.slnx}" -nologo -v:q -clp:ErrorsOnly

case "${1:-test}" in
  test)
    runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
    rm -rf TestResults; mkdir -p TestResults
    status=0
    for project in $(grep -o 'tests/[^"]*\.csproj' "${SOLUTION:-SensorStudio2AndDDP.slnx}"); do
      name=$(basename "$project" .csproj)
      timeout 900 xvfb-run -a mono "$runner" "$(dirname "$project")/bin/Debug/$name.dll" -noshadow -xml "TestResults/$name.xml" || status=1
    done
    python3 - <<'PY'
import glob, xml.etree.ElementTree as ET
p = f = s = 0
for x in glob.glob('TestResults/*.xml'):
    for a in ET.parse(x).getroot().iter('assembly'):
        p += int(a.get('passed', 0)); f += int(a.get('failed', 0)) + int(a.get('errors', 0)); s += int(a.get('skipped', 0))
print(f'{p} passed, {f} failed, {s} skipped')
PY
    exit $status
    ;;
  ddp)
    shift
    exe=DDP.EngineeringDesktop/bin/Debug/DDP.EngineeringDesktop.exe
    if [ -n "${DISPLAY:-}" ]; then mono "$exe" "$@"; else xvfb-run -a mono "$exe" "$@"; fi
    ;;
esac
