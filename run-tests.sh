#!/usr/bin/env bash
# Builds the native stand-ins in stubs/ and every part, then runs the tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
if [ -f stubs/Makefile ]; then make -s -C stubs; fi
export MONO_IOMAP=all
xvfb-run -a dotnet test DorvodorUSBLink2.sln "$@"
