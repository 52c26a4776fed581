#!/bin/bash
# Starts the SQL Server stand-in (server.py) on 127.0.0.1:1433 in the background, once, and returns when it listens.
cd "$(dirname "$0")"
listening() { (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; }
listening && exit 0
mkdir -p data
nohup python3 server.py > data/server.log 2>&1 &
for i in $(seq 50); do listening && exit 0; sleep 0.2; done
echo "the SQL Server stand-in did not start: see stubs/SqlServer/data/server.log" >&2
exit 1
