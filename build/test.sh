#!/usr/bin/env bash
# Builds the engine stand-in, the game (Assembly-CSharp), the Player and the tests, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Debug/Tests.dll -noshadow
