#!/usr/bin/env bash
# Builds the native stand-ins in stubs/ and every part, then runs the tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
if [ -f stubs/Makefile ]; then make -s -C stubs; fi
export MONO_IOMAP=all
# As in the README's start command: more pool workers from the start keep the Explorer's 100 ms
# connects, whose completion runs on the pool, from waiting for Mono to add one.
export MONO_THREADS_PER_CPU=8
dotnet build DorvodorUSBLink2.sln
xvfb-run -a dotnet test DorvodorUSBLink2.sln --no-build "$@"
