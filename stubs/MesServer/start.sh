#!/bin/bash
# Starts the MES/TPM stand-in (server.py) in the background after pointing tpm-server.example and
# mes-server.example at 127.0.0.1 in /etc/hosts; returns once all its ports listen. Safe to run twice.
dir="$(cd "$(dirname "$0")" && pwd)"
for host in tpm-server.example mes-server.example; do
  grep -qE "^[^#]*[[:space:]]$host([[:space:]]|\$)" /etc/hosts || echo "127.0.0.1 $host" >> /etc/hosts
done
listening() {
  for port in 21021 9006 9002 80; do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null || return 1; done
}
listening && exit 0
log="${TMPDIR:-/tmp}/mes-server.log"
nohup python3 "$dir/server.py" > "$log" 2>&1 &
for _ in $(seq 50); do
  listening && exit 0
  sleep 0.2
done
echo "the MES/TPM stand-in did not start; see $log" >&2
exit 1
