#!/usr/bin/env bash
# Installs PostgreSQL where it is missing, starts it and creates the role pdc (password pdc).
# With a database name as argument, also creates that database from db/schema.sql if it does not exist.
set -e
cd "$(dirname "$0")"
server() { ls /usr/lib/postgresql/*/bin/postgres 2>/dev/null | sort -V | tail -n 1; }
if [ -z "$(server)" ] || ! command -v pg_ctlcluster >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
version=$(basename "$(dirname "$(dirname "$(server)")")")
if [ -z "$(pg_lsclusters -h | awk -v v="$version" '$1 == v')" ]; then
    pg_createcluster "$version" main >/dev/null
fi
pg_ctlcluster "$version" main status >/dev/null 2>&1 || pg_ctlcluster "$version" main start
su postgres -c "psql -qtAc \"SELECT 1 FROM pg_roles WHERE rolname = 'pdc'\"" | grep -q 1 \
    || su postgres -c "psql -qc \"CREATE ROLE pdc LOGIN CREATEDB PASSWORD 'pdc'\""
if [ -n "$1" ]; then
    export PGPASSWORD=pdc
    if ! psql -h localhost -U pdc -d postgres -qtAc "SELECT 1 FROM pg_database WHERE datname = '$1'" | grep -q 1; then
        psql -h localhost -U pdc -d postgres -qc "CREATE DATABASE \"$1\""
        psql -h localhost -U pdc -d "$1" -q -v ON_ERROR_STOP=1 -f schema.sql
    fi
fi
