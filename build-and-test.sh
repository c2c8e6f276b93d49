#!/usr/bin/env bash
# Builds the library (with the Windows API stand-in), the tests and the example, then runs every
# test under mono inside xvfb-run, one at a time.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/ControlsLibrary.Tests.csproj -nologo -v q
dotnet build example/Example.csproj -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/bin/Debug/net48
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" ControlsLibrary.Tests.dll -parallel none -noshadow "$@"
