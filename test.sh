#!/usr/bin/env bash
# Builds the plug-in, the stand-ins, the host example and the tests, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/SelraNo.Tests -nologo -v quiet
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
out=$(mktemp)
status=0
mono "${packages}xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/SelraNo.Tests/bin/Debug/net48/SelraNo.Tests.dll -parallel all -noshadow | tee "$out" || status=$?
# The plain closing line: N passed, N failed.
grep -E 'Total: [0-9]+' "$out" | tail -1 | sed -E 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/echo "tests: $((\1-\2-\3-\4)) passed, $((\2+\3)) failed, \4 skipped"/' | bash
rm -f "$out"
exit $status
