#!/usr/bin/env bash
# Starts the refusing licence-server stand-in on 127.0.0.1 (port 8765 unless given).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/LicenseServer/LicenseServer.csproj -nologo -v q
exec mono stubs/LicenseServer/bin/Debug/net48/LicenseServer.exe "${1:-8765}"
