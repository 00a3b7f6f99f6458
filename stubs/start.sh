#!/bin/sh
# Stand-in for the Windows host that starts a program: not Windows, only what these programs need
# of it under Mono. Paths joined with backslashes name files (MONO_IOMAP=all), the per-user Run key
# exists in Mono's registry as it always does on Windows, and mono runs the .exe given.
# Usage: stubs/start.sh bin/execute.exe
export MONO_IOMAP=all
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"
exec mono "$@"
