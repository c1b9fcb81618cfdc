#!/bin/sh
# Starts the site (build it first): the database from the schema, fastcgi-mono-server4 and nginx on 127.0.0.1:8080.
# "start.sh stop" stops it.
cd "$(dirname "$0")"
site=$PWD/src/EvreTix/WebSite
pkill -f fastcgi-mono-server4.exe; nginx -p "$PWD" -c nginx.conf -s stop 2>/dev/null; sleep 1
[ "$1" = stop ] && exit 0
sqlite3 "$site/App_Data/EvreTix.db" < "$site/App_Data/EvreTix.sql" || exit 1
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 > /tmp/evretix-fastcgi.log 2>&1 &
nginx -p "$PWD" -c nginx.conf
