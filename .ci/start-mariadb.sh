#!/usr/bin/env bash
# Starts MariaDB for the data layer (DataLayer/) on 127.0.0.1:33166 with the root password from
# DataLayer/AppSettings.config (key DbPwd), waits for it and loads DataLayer/bradatra.sql.
# Runs as root; mariadb-server must be installed. Safe to run again: a server already answering
# on the port is reused, and the schema file only creates what is missing.
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
SETTINGS="$ROOT/DataLayer/AppSettings.config"
SCHEMA="$ROOT/DataLayer/bradatra.sql"
PORT=33166
DATADIR="${BRADATRA_DATADIR:-/var/lib/mysql-bradatra}"
RUNDIR="${BRADATRA_RUNDIR:-/run/mysqld-bradatra}"
SOCK="$RUNDIR/mysqld.sock"
LOG="$RUNDIR/mysqld.log"

PWD_DB="$(sed -n 's/.*key="DbPwd" *value="\([^"]*\)".*/\1/p' "$SETTINGS" | head -n1)"
[ -n "$PWD_DB" ] || { echo "start-mariadb: no DbPwd in $SETTINGS" >&2; exit 1; }

tcp_ok() { mariadb --protocol=TCP -h127.0.0.1 -P"$PORT" -uroot -p"$PWD_DB" -e 'select 1' >/dev/null 2>&1; }

if tcp_ok; then
  echo "start-mariadb: server already answering on $PORT"
else
  mkdir -p "$RUNDIR"
  chown mysql:mysql "$RUNDIR"
  if [ ! -d "$DATADIR/mysql" ]; then
    mkdir -p "$DATADIR"
    chown mysql:mysql "$DATADIR"
    mariadb-install-db --user=mysql --datadir="$DATADIR" --auth-root-authentication-method=socket >"$RUNDIR/install.log" 2>&1
  fi
  if ! mariadb-admin --socket="$SOCK" -uroot ping >/dev/null 2>&1; then
    setsid mariadbd --no-defaults --user=mysql --datadir="$DATADIR" --socket="$SOCK" \
      --pid-file="$RUNDIR/mysqld.pid" --port="$PORT" --bind-address=127.0.0.1 \
      --log-error="$LOG" --character-set-server=utf8mb4 </dev/null >/dev/null 2>&1 &
  fi
  for _ in $(seq 1 60); do
    mariadb-admin --socket="$SOCK" -uroot ping >/dev/null 2>&1 && break
    sleep 1
  done
  mariadb-admin --socket="$SOCK" -uroot ping >/dev/null 2>&1 || { echo "start-mariadb: server did not start" >&2; cat "$LOG" >&2 || true; exit 1; }
  # root: socket login as before, password over TCP from loopback
  mariadb --socket="$SOCK" -uroot <<SQL
ALTER USER 'root'@'localhost' IDENTIFIED VIA unix_socket OR mysql_native_password USING PASSWORD('$PWD_DB');
CREATE USER IF NOT EXISTS 'root'@'127.0.0.1' IDENTIFIED BY '$PWD_DB';
GRANT ALL PRIVILEGES ON *.* TO 'root'@'127.0.0.1' WITH GRANT OPTION;
FLUSH PRIVILEGES;
SQL
  tcp_ok || { echo "start-mariadb: cannot log in as root on $PORT" >&2; exit 1; }
  echo "start-mariadb: started on 127.0.0.1:$PORT (data $DATADIR)"
fi

mariadb --protocol=TCP -h127.0.0.1 -P"$PORT" -uroot -p"$PWD_DB" < "$SCHEMA"
echo "start-mariadb: schema loaded"
