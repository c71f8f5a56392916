#!/bin/bash
# Starts yStock's stand-in servers on this machine, installing the Debian packages that are missing:
# - for the Oracle server: MariaDB in sql_mode=ORACLE on 127.0.0.1:1521, data in .run/db, loaded
#   afresh at each start with src/schema.sql, stubs/oracle/oracle.sql and the demo rows;
# - for the box-control and version-log web server: Python's http.server on 127.0.0.1:18080
#   serving stubs/web, its request log in stubs/web/requests.log.
set -e
cd "$(dirname "$0")/.."
missing=""
for p in mono-complete mariadb-server xvfb gcc; do
    dpkg -s $p >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi

run=$PWD/.run
mkdir -p $run
sql="mariadb --no-defaults --socket=$run/db.sock -uroot"
if ! $sql -e "select 1" >/dev/null 2>&1; then
    [ -d $run/db ] || mariadb-install-db --no-defaults --datadir=$run/db --user=root --skip-test-db >$run/db-install.log
    setsid mariadbd --no-defaults --datadir=$run/db --socket=$run/db.sock --pid-file=$run/db.pid \
        --bind-address=127.0.0.1 --port=1521 --user=root --skip-name-resolve --sql-mode=ORACLE \
        --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci --log-error=$run/db.err &
    for i in $(seq 60); do $sql -e "select 1" >/dev/null 2>&1 && break; sleep 1; done
fi
$sql -e "drop database if exists bcd; drop database if exists it; drop database if exists DB_USER;
    drop user if exists DB_USER; create database bcd; create database it; create database DB_USER;"
cat src/schema.sql stubs/oracle/oracle.sql stubs/oracle/demo.sql | $sql

if ! (exec 3<>/dev/tcp/127.0.0.1/18080) 2>/dev/null; then
    setsid python3 -m http.server 18080 --bind 127.0.0.1 --directory stubs/web 2>>stubs/web/requests.log >/dev/null &
    for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/18080) 2>/dev/null && break; sleep 0.5; done
fi
echo "stand-ins ready: MariaDB (ORACLE) 127.0.0.1:1521, web 127.0.0.1:18080"
