#!/usr/bin/env bash
# Starts the example form (under xvfb-run when no display is set).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example/Example.csproj -nologo -v q
cd example/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then mono Example.exe; else xvfb-run -a -s "-screen 0 1280x1024x24" mono Example.exe; fi
