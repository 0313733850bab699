#!/bin/sh
# Installs mono-devel and PostgreSQL when missing, starts PostgreSQL and, when it is missing,
# creates the database "swm" (role swm) from the shipped schema files.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel postgresql >/dev/null
fi
pg_ctlcluster "$(ls /etc/postgresql | sort -n | tail -1)" main start >/dev/null 2>&1 || true
until su postgres -c "psql -qc 'select 1'" >/dev/null 2>&1; do sleep 1; done
if [ "$(su postgres -c "psql -tAc \"select 1 from pg_database where datname = 'swm'\"")" != 1 ]; then
	su postgres -c "psql -q" <<'SQL'
drop role if exists swm;
create role swm login password 'swm';
create database swm owner swm;
SQL
	for schema in stubs/property.sql src/solidwastemanagement.sql; do
		PGPASSWORD=swm psql -q -h localhost -U swm -d swm -v ON_ERROR_STOP=1 -f "$schema"
	done
fi
