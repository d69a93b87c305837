#!/usr/bin/env bash
# Builds the solution and lays out the run folder (run/) the way the program loads it:
#   run/                                          the host side: interfaces, common parts, business model, client layer builder, DralelixInterface, host example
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
plugins() { # plugins <kind> <part folder>...
  local dest="run/DynamicAssemblies/$1Assemblies"; shift; mkdir -p "$dest"
  for n in "$@"; do cp "$(out "$n")" "$dest"/; done; skip+=" $* "
}
skip=" PAYURecharge stubs/SqlServer "
L=Lanbedex.Dralelix
plugins ClientComponent $L.EventStore $L.ClientSubscriptionManager $L.CommunicationsManager $L.EventPacketFactory \
  $L.EventRoutingManager $L.GeneralServices $L.ReferenceDataStore
plugins EventProcessor $L.EventProcessors.AlarmEvents $L.EventProcessors.AllocationEvents $L.EventProcessor.AttributeEvents \
  $L.EventProcessors.MeasureEvents $L.EventProcessors.PositionEvents $L.EventProcessor.StatusEvents $L.EventProcessor.SystemEvents
plugins EventGenerator $L.EventGenerator.AssignLoadingLocation $L.EventGenerator.AssignTruckDestination \
  $L.EventGenerator.AssignEquipmentToLoading
plugins ReferenceDataGroup $L.ReferenceGroup.BusinessModelSettings $L.ReferenceGroup.DataTokenGroup \
  $L.ReferenceGroup.GenerateMeasuresDefinition $L.ReferenceGroup.GridTransformationGroup $L.ReferenceGroup.MainMenuGroup \
  $L.ReferenceGroup.PropertySheetGroup $L.ReferenceGroup.ShiftDefinition $L.ReferenceGroup.StatusClassDefinition
for n in $L.Common.Resources.{BusinessModel,GeneralServicesService,Mdu,ReferenceDataService}.Resource; do
  cp "$(out "$n")" run/Resources/; skip+=" $n "
done
for p in */ stubs/* examples/* examples/VizexHost/TruckClient; do
  p=${p%/}
  [ -d "$p/bin/Debug" ] || continue
  case "$skip" in *" $p "*) continue;; esac
  cp -rn "$p"/bin/Debug/. run/ 2>/dev/null || true
done
cp Configuration/*.xml run/Lanbedex/DRALELIX/Configuration/
if [ "${1:-}" = test ]; then
  dotnet test Dralelix.sln -nologo --no-build
fi
