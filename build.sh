#!/usr/bin/env bash
# Builds the solution and lays out the run folder (run/) the way the program loads it:
#   run/                      host-side assemblies (interfaces, common parts, 058, the host example)
#   run/DynamicAssemblies/... the plug-ins, one folder a kind, as the client layer looks for them
#   run/Resources/            the resource packs (*.Resource.dll)
# `./build.sh test` then runs every test project under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Dralelix.sln -nologo -v q -clp:ErrorsOnly
rm -rf run && mkdir -p run
lay() { # lay <folder under run> <project folder>...
  local dest="run/$1"; shift; mkdir -p "$dest"
  for p in "$@"; do for d in $p/bin/Debug; do [ -d "$d" ] && cp -n "$d"/*.dll "$dest"/ 2>/dev/null || true; done; done
}
if [ "${1:-}" = test ]; then
  dotnet test Dralelix.sln -nologo --no-build
fi
