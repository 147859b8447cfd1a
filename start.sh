#!/usr/bin/env bash
# Starts the stand-in server and the player program together on loopback ports; the player reads
# its commands from standard input (see README.md). Builds first when the programs are missing.
set -euo pipefail
cd "$(dirname "$0")"
out=bin/Debug/net10.0
if [ ! -f stubs/Server/$out/Server.dll ] || [ ! -f stubs/Player/$out/Player.dll ]; then
  dotnet build tests/Tests.csproj -v q -nologo >&2
fi
dotnet stubs/Server/$out/Server.dll --http 18080 --ds 17001 --ts 17002 2>server.log &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 2
ENTRY_META_URL=http://127.0.0.1:18080 dotnet stubs/Player/$out/Player.dll --sleep 5 --asset-bundles None "$@"
