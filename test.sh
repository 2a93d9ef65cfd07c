#!/bin/bash
# Builds the program and its tests, then runs the tests under Mono (DISPLAY must name an X server, e.g. Xvfb :99).
set -e
cd "$(dirname "$0")"
dotnet build tests/Sleeper.Tests/Sleeper.Tests.csproj -nologo -v q -clp:ErrorsOnly
MONO_DEBUG=no-gdb-backtrace timeout 900 mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  tests/Sleeper.Tests/bin/Debug/net48/Sleeper.Tests.dll -noappdomain "$@"
