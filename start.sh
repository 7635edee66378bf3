#!/usr/bin/env bash
# Builds and starts the site on http://127.0.0.1:8080/: PostgreSQL loaded from db/, the SQL Server stand-in,
# fastcgi-mono-server4 serving src/ and nginx. `./start.sh stop` stops what it started.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
run="$here/.run"
mkdir -p "$run"

stop() {
    if [ -f "$run/nginx.pid" ]; then nginx -p "$run" -c "$run/nginx.conf" -s quit 2>/dev/null || true; rm -f "$run/nginx.pid"; fi
    if [ -f "$run/fastcgi.pid" ]; then kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true; rm -f "$run/fastcgi.pid"; fi
    "$here/stubs/SqlServer/db.sh" stop
}

if [ "${1:-}" = stop ]; then stop; exit 0; fi
stop
dotnet build "$here/src/ERP.csproj" -nologo -v q
"$here/stubs/SqlServer/db.sh" start
MONO_ENV_OPTIONS=--gc=sgen fastcgi-mono-server4 /applications=/:"$here/src/" /socket=tcp:127.0.0.1:9000 /printlog=False > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
sed "s#@SRC@#$here/src#" "$here/host/nginx.conf" > "$run/nginx.conf"
nginx -p "$run" -c "$run/nginx.conf"
for i in $(seq 1 120); do
    if curl -fs -o /dev/null http://127.0.0.1:8080/Login.aspx; then echo "site: http://127.0.0.1:8080/Login.aspx"; exit 0; fi
    sleep 1
done
echo "the site did not answer; see $run/fastcgi.log" >&2
exit 1
