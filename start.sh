#!/usr/bin/env bash
# Starts the program from the run folder that ./build.sh lays out: the stand-ins it needs (the SQL
# Server stand-in on the port in Configuration/ClientDatabaseConnectionConfiguration.xml, registered as
# the service ClientDatabase waits for, and the four Dralelix servers on the ports in
# Configuration/ClientConnectionConfigurationRemoting.xml), then the host example under Mono.
# Arguments go to the host: a number of seconds to run (none: until Enter). The stand-ins stop with it.
set -euo pipefail
cd "$(dirname "$0")"
[ -f run/VizexHost.exe ] || ./build.sh
export MONO_IOMAP=all
export SERVICE_PID_DIR="$PWD/run/services"
# The servers' stand-in keeps nothing between starts (client ids among it), so the clients start afresh too.
rm -rf run/ClientDatabase
mkdir -p "$SERVICE_PID_DIR" run/ClientDatabase
# The business model server's database (Configuration/DatabaseServerConfiguration.xml) for a client layer
# initialised as BUSINESSMODELSERVER; its server's install would make it: an empty one.
: > run/ClientDatabase/DRALELIXBusinessModelServer.sqlite
rm -f run/servers.in && mkfifo run/servers.in
pids=()
stop() { exec 3>&- || true; for pid in "${pids[@]}"; do kill "$pid" 2>/dev/null || true; done; }
trap stop EXIT

dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 run/ClientDatabase > run/sqlserver.log 2>&1 &
pids+=($!)
echo $! > "$SERVICE_PID_DIR/MSSQL.pid"
until grep -q listening run/sqlserver.log; do kill -0 "${pids[0]}" || { cat run/sqlserver.log; exit 1; }; sleep 0.2; done
cat run/sqlserver.log

# The servers run until their standard input closes.
(cd run && exec mono DralelixServers.exe < servers.in > servers.log 2>&1) &
pids+=($!)
exec 3> run/servers.in
until grep -q listening run/servers.log; do kill -0 "${pids[1]}" || { cat run/servers.log; exit 1; }; sleep 0.2; done
cat run/servers.log

cd run && mono VizexHost.exe "$@"
