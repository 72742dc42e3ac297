#!/bin/bash
# Builds KontrUhrady and runs all tests on a clean checkout: installs the Debian packages that are
# missing, starts PostgreSQL, creates the database kontr (user and password kontr), loads
# sql/schema.sql and stubs/str.sql, builds the example and runs the tests under xvfb-run.
set -e
cd "$(dirname "$0")/.."
need=""
for p in mono-complete xvfb xauth postgresql unixodbc odbc-postgresql; do
	dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
	apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
pg_lsclusters -h | while read ver name rest; do pg_ctlcluster $ver $name start 2>/dev/null || true; done
until pg_isready -q -h 127.0.0.1; do sleep 1; done
pg() { su postgres -c "psql -qtAc \"$1\""; }
[ "$(pg "select 1 from pg_roles where rolname='kontr'")" = 1 ] || pg "create user kontr password 'kontr'"
[ "$(pg "select 1 from pg_database where datname='kontr'")" = 1 ] || pg "create database kontr owner kontr"
PGPASSWORD=kontr psql -q -h 127.0.0.1 -U kontr -d kontr -v ON_ERROR_STOP=1 -f sql/schema.sql -f stubs/str.sql
dotnet build example
xvfb-run -a dotnet test tests
