#!/usr/bin/env bash
# Builds and starts the site, loads the test data of tests/data/, runs the tests over HTTP and stops the site.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
"$here/start.sh"
trap '"$here/start.sh" stop' EXIT
shopt -s nullglob
"$here/stubs/SqlServer/db.sh" load "$here"/tests/data/*.sql
dotnet test "$here/tests/ERP.Tests.csproj" -nologo "$@"
