#!/usr/bin/env bash
# Starts/stops the private PostgreSQL (loaded from db/) and the SQL Server stand-in on 127.0.0.1:1433.
# usage: stubs/SqlServer/db.sh start|stop|load FILE...     (state, logs and pid files in <repo>/.run/)
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
ROOT="$(cd "$HERE/../.." && pwd)"
RUN="$ROOT/.run"
PGBIN="${PGBIN:-$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1)}"
PGPORT="${PGPORT:-55432}"
DB=erp

# PostgreSQL refuses to run as root: as root, run its programs as the postgres user.
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

pgdata() { if [ -f "$RUN/pgdata.path" ]; then cat "$RUN/pgdata.path"; else echo "$RUN/pg"; fi; }

stop() {
  if [ -f "$RUN/sqlserver.pid" ]; then
    pid="$(cat "$RUN/sqlserver.pid")"
    if kill -0 "$pid" 2>/dev/null; then
      kill "$pid"
      for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
      kill -9 "$pid" 2>/dev/null || true
    fi
    rm -f "$RUN/sqlserver.pid"
  fi
  local data; data="$(pgdata)"
  if [ -f "$data/postmaster.pid" ]; then
    as_pg "$PGBIN/pg_ctl" -D "$data" -m fast -w stop >/dev/null 2>&1 || true
  fi
  rm -f "$RUN/postgres.pid"
}

start() {
  [ -x "$PGBIN/initdb" ] || { echo "PostgreSQL not found (apt-get install postgresql)" >&2; exit 1; }
  stop
  mkdir -p "$RUN"
  local data="$RUN/pg"
  if [ -f "$RUN/pgdata.path" ]; then rm -rf "$(dirname "$(cat "$RUN/pgdata.path")")" "$RUN/pgdata.path"; fi
  if [ "$(id -u)" = 0 ] && ! runuser -u postgres -- test -x "$RUN"; then
    # the postgres user cannot reach the repository (e.g. under /root): keep the cluster in a temporary folder
    data="$(mktemp -d /tmp/erp-pg.XXXXXX)/pg"
    echo "$data" > "$RUN/pgdata.path"
    echo "note: postgres cannot reach $RUN; PostgreSQL data is in $data"
  fi
  if [ ! -f "$data/PG_VERSION" ]; then
    rm -rf "$data"; mkdir -p "$data"
    if [ "$(id -u)" = 0 ]; then
      chown postgres: "$data"
      if [ -f "$RUN/pgdata.path" ]; then chown postgres: "$(dirname "$data")"; fi
    fi
    chmod 700 "$data"
    as_pg "$PGBIN/initdb" -D "$data" -U postgres -E UTF8 --locale=C --auth=trust >"$RUN/initdb.log" 2>&1 \
      || { cat "$RUN/initdb.log" >&2; exit 1; }
  fi
  local sock="$data"   # the socket sits beside the data, unless that path is too long for a socket
  [ ${#sock} -lt 90 ] || sock=""
  as_pg "$PGBIN/pg_ctl" -D "$data" -l "$data/server.log" -w \
    -o "-c listen_addresses=127.0.0.1 -p $PGPORT -c unix_socket_directories='$sock' -c fsync=off" start >/dev/null \
    || { tail -20 "$data/server.log" >&2; exit 1; }
  head -1 "$data/postmaster.pid" > "$RUN/postgres.pid"

  export PGOPTIONS="-c client_min_messages=warning"
  local psql=("$PGBIN/psql" -X -q -h 127.0.0.1 -p "$PGPORT" -U postgres -v ON_ERROR_STOP=1)
  "${psql[@]}" -d postgres -c "DROP DATABASE IF EXISTS $DB WITH (FORCE)" -c "CREATE DATABASE $DB TEMPLATE template0 ENCODING 'UTF8'"
  for f in "$HERE/tsql.sql" "$ROOT/db/schema.sql" "$ROOT/db/procedures.sql" "$ROOT/db/seed.sql"; do
    [ -f "$f" ] || continue
    "${psql[@]}" -d "$DB" -f "$f" >/dev/null || { echo "loading ${f#"$ROOT"/} failed" >&2; exit 1; }
  done

  dotnet build "$HERE/SqlServer.csproj" -c Release -nologo -v q -clp:ErrorsOnly >"$RUN/sqlserver-build.log" 2>&1 \
    || { cat "$RUN/sqlserver-build.log" >&2; exit 1; }
  SQLSERVER_PG="${SQLSERVER_PG:-Host=127.0.0.1;Port=$PGPORT;Username=postgres;Database=$DB}" \
    nohup dotnet "$HERE/bin/Release/net10.0/SqlServer.dll" "$ROOT/db/schema.sql" "$ROOT/db/procedures.sql" \
    >"$RUN/sqlserver.log" 2>&1 </dev/null &
  echo $! > "$RUN/sqlserver.pid"
  for _ in $(seq 100); do
    if (echo > /dev/tcp/127.0.0.1/1433) 2>/dev/null; then
      echo "PostgreSQL on 127.0.0.1:$PGPORT (database $DB), SQL Server stand-in on 127.0.0.1:1433"
      return 0
    fi
    kill -0 "$(cat "$RUN/sqlserver.pid")" 2>/dev/null || break
    sleep 0.2
  done
  echo "the SQL Server stand-in did not start; see .run/sqlserver.log:" >&2
  tail -20 "$RUN/sqlserver.log" >&2
  exit 1
}

# loads more SQL files (the tests' data) into the running database
load() {
  shift
  for f in "$@"; do
    "$PGBIN/psql" -X -q -h 127.0.0.1 -p "$PGPORT" -U postgres -v ON_ERROR_STOP=1 -d "$DB" -f "$f" >/dev/null || { echo "loading $f failed" >&2; exit 1; }
  done
}

case "${1:-}" in
  start) start ;;
  load) load "$@" ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop|load FILE..." >&2; exit 2 ;;
esac
