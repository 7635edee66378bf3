#!/usr/bin/env bash
# Builds and starts the site, loads the test data of tests/data/, runs the tests over HTTP and stops the site.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
"$here/start.sh"
trap '"$here/start.sh" stop' EXIT
shopt -s nullglob
"$here/stubs/SqlServer/db.sh" load "$here"/tests/data/*.sql
set +e
dotnet test "$here/tests/ERP.Tests.csproj" -nologo "$@" 2>&1 | tee "$here/.run/test.log"
status=${PIPESTATUS[0]}
set -e
# the closing line in the plain form: N passed, N failed
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/\2 passed, \1 failed/p' "$here/.run/test.log" | tail -1
exit "$status"
