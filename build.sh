#!/usr/bin/env bash
# Builds the solution and lays out the run folder (run/) the way the program loads it:
#   run/                                          the host side: interfaces, common parts, 017, 020-022, 058, the host example
#   run/DynamicAssemblies/<kind>Assemblies/       each plug-in's own assembly, where the client layer looks for it
#   run/Resources/                                the resource packs (*.Resource.dll)
#   run/Lanbedex/DRALELIX/Configuration/          the settings files from Configuration/
# `./build.sh test` then runs every test project under Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Dralelix.sln -nologo -v q -clp:ErrorsOnly
rm -rf run && mkdir -p run/Resources run/Lanbedex/DRALELIX/Configuration
out() { echo "$1/bin/Debug/$(sed -n 's:.*<AssemblyName>\(.*\)</AssemblyName>.*:\1:p' "$1"/*.csproj | head -1).dll"; }
plugins() { # plugins <kind> <part number>...
  local dest="run/DynamicAssemblies/$1Assemblies"; shift; mkdir -p "$dest"
  for n in "$@"; do cp "$(out "$(ls -d ${n}_*)")" "$dest"/; done
}
plugins ClientComponent 006 023 031 033 042 045 047
plugins EventProcessor 034 035 036 037 038 039 040
plugins EventGenerator 007 011 032
plugins ReferenceDataGroup 049 050 051 052 053 054 055 056
for n in 012 015 016 059; do cp "$(out "$(ls -d ${n}_*)")" run/Resources/; done
for p in ClientInterfaces EventGeneratorInterfaces 0[0-3]*_* 04[13468]_* 058_* stubs/* examples/* examples/VizexHost/TruckClient; do
  [ -d "$p/bin/Debug" ] || continue
  case "$p" in 00[67]_*|01[1256]_*|02[3]_*|03[1-9]_*|040_*|059_*|stubs/SqlServer) continue;; esac
  cp -rn "$p"/bin/Debug/. run/ 2>/dev/null || true
done
cp Configuration/*.xml run/Lanbedex/DRALELIX/Configuration/
if [ "${1:-}" = test ]; then
  dotnet test Dralelix.sln -nologo --no-build
fi
