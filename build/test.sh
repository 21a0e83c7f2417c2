#!/usr/bin/env bash
# Builds the engine stand-in, the game (Assembly-CSharp), the Player and the tests, then runs the tests under Mono, each
# test class (one a file, named after it) in a process of its own, one after the other: a boot leaves the game's statics
# behind, and one process for all slowed every test by the boots before it. Fails when any test fails.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
status=0
for file in tests/*Tests.cs; do
  xvfb-run -a mono "$runner" tests/bin/Debug/Tests.dll -noshadow -class "Tests.$(basename "$file" .cs)" || status=1
done
exit $status
