#!/usr/bin/env bash
# Builds and runs the tests against this machine's PostgreSQL (as root): installs and starts it where needed,
# and makes the role and database that the tests use (ONBOARDING_CONNECTION_STRING points them elsewhere).
set -euo pipefail
cd "$(dirname "$0")/.."
command -v pg_lsclusters >/dev/null || { apt-get update && apt-get install -y postgresql; }
read -r version cluster _ < <(pg_lsclusters -h | head -n 1)
pg_ctlcluster "$version" "$cluster" status >/dev/null || pg_ctlcluster "$version" "$cluster" start
(cd / && su postgres -c "psql -q") <<'SQL'
SELECT 'CREATE ROLE onboarding LOGIN PASSWORD ''onboarding''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'onboarding')\gexec
SELECT 'CREATE DATABASE onboarding OWNER onboarding' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'onboarding')\gexec
SQL
dotnet test Prireto.Onboarding.slnx
