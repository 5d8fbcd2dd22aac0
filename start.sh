#!/bin/bash
# Builds the site, then starts MariaDB (the SQL Server stand-in) on 127.0.0.1:3306 with its
# database and login, fastcgi-mono-server4 serving src/ on 127.0.0.1:9000, and nginx on 127.0.0.1:8080.
set -e
cd "$(dirname "$0")"
dotnet build src/ConnectionLog.csproj -nologo -v q
service mariadb start
mysql < stubs/mariadb/ConnectionLog.sql
listening() { (echo > /dev/tcp/127.0.0.1/9000) 2> /dev/null; }
listening ||
    { nohup fastcgi-mono-server4 --applications=/:"$PWD/src" --socket=tcp:127.0.0.1:9000 > /tmp/connectionlog-fastcgi.log 2>&1 & }
nginx -p "$PWD/" -c nginx.conf -s reload 2> /dev/null || nginx -p "$PWD/" -c nginx.conf
until listening; do sleep 1; done
