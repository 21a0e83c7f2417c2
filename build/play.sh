#!/usr/bin/env bash
# Builds and starts the Player (the game's boot on the stand-ins) under Mono; arguments go to the Player.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build Player/Player.csproj -nologo -v q -clp:ErrorsOnly >&2
exec mono --debug Player/bin/Debug/Player.exe "$@"
