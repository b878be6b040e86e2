#!/usr/bin/env bash
# Stand-in database for the host's practice database: installs Debian's PostgreSQL where it is
# missing, starts it, creates the role and database "datasync" and loads stubs/schema.sql afresh.
# Run as root. Afterwards COMMON_SCHEMA_CONNECTION_STRING can be:
#   Host=localhost;Username=datasync;Password=datasync;Database=datasync
set -euo pipefail
cd "$(dirname "$0")"

if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
service postgresql start
until pg_isready -q -h localhost; do sleep 1; done

as_postgres() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -tAc "$1"; }
[ "$(as_postgres "SELECT 1 FROM pg_roles WHERE rolname = 'datasync'")" = 1 ] \
    || as_postgres "CREATE ROLE datasync LOGIN PASSWORD 'datasync'"
[ "$(as_postgres "SELECT 1 FROM pg_database WHERE datname = 'datasync'")" = 1 ] \
    || as_postgres "CREATE DATABASE datasync OWNER datasync"

PGOPTIONS="-c client_min_messages=warning" PGPASSWORD=datasync psql -q -v ON_ERROR_STOP=1 -h localhost -U datasync -d datasync -f schema.sql
