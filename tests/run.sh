#!/usr/bin/env bash
# Builds the program and its tests, then runs all tests with xunit's console runner under Mono,
# with the settings, jobs and log in a fresh folder. Run it under a display (xvfb-run -a).
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/WebRipper.Tests.csproj -nologo -v q
runner=$(find "$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: //')" -path '*xunit.runner.console/2.9.3/tools/net48/xunit.console.exe' | head -n 1)
export XDG_CONFIG_HOME=$(mktemp -d)
mono "$runner" tests/bin/Debug/net48/WebRipper.Tests.dll -noshadow -parallel none "$@"
