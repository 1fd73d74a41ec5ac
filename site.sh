#!/usr/bin/env bash
# Starts or stops the web app on this machine: nginx on 127.0.0.1:$SITE_PORT in front of
# fastcgi-mono-server4, serving $SITE_DIR (default build/Website), and the local stand-in for the
# cloud's endpoints on 127.0.0.1:$CLOUD_PORT (the shipped Web.config's LoginUrl and ManagementUrl).
# Run files, logs, the ASP.NET temp files, the event log (one file an entry) and the tasks go
# under $RUN_DIR.
#   ./site.sh start | stop
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
SITE_DIR=$(realpath "${SITE_DIR:-$top/build/Website}")
SITE_PORT=${SITE_PORT:-8088}
FCGI_PORT=${FCGI_PORT:-9088}
CLOUD_PORT=${CLOUD_PORT:-8089}
RUN_DIR=$(realpath -m "${RUN_DIR:-$top/build/run}")
export TASKSCHEDULER_DIR=${TASKSCHEDULER_DIR:-$RUN_DIR/tasks}

stop() {
  for p in nginx fastcgi cloud; do
    [ -f "$RUN_DIR/$p.pid" ] || continue
    pid=$(cat "$RUN_DIR/$p.pid")
    kill "$pid" 2>/dev/null || true
    for _ in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    rm -f "$RUN_DIR/$p.pid"
  done
}

wait_for() { # url [curl option]
  for _ in $(seq 1 240); do curl -s ${2:-} -o /dev/null "$1" && return 0; sleep 0.5; done
  echo "no answer from $1" >&2; return 1
}

start() {
  stop
  mkdir -p "$RUN_DIR"/{logs,aspnet,eventlog,nginx} "$TASKSCHEDULER_DIR"

  mono "$top/stubs/cloud/bin/CloudStub.exe" "$CLOUD_PORT" "$top/stubs/cloud/cloud.json" >"$RUN_DIR/logs/cloud.log" 2>&1 &
  echo $! >"$RUN_DIR/cloud.pid"

  programfiles='C:\Program Files' MONO_EVENTLOG_TYPE="local:$RUN_DIR/eventlog" TMPDIR="$RUN_DIR/aspnet" \
    fastcgi-mono-server4 /applications=/:"$SITE_DIR" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
    >"$RUN_DIR/logs/fastcgi.log" 2>&1 &
  echo $! >"$RUN_DIR/fastcgi.pid"

  cat >"$RUN_DIR/nginx/nginx.conf" <<CONF
pid $RUN_DIR/nginx/nginx.pid;
error_log $RUN_DIR/logs/nginx-error.log;
daemon off;
events {}
http {
  access_log $RUN_DIR/logs/nginx-access.log;
  client_body_temp_path $RUN_DIR/nginx;
  client_max_body_size 10m;
  server {
    listen 127.0.0.1:$SITE_PORT;
    root $SITE_DIR;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
  nginx -c "$RUN_DIR/nginx/nginx.conf" -p "$RUN_DIR/nginx" >"$RUN_DIR/logs/nginx.log" 2>&1 &
  echo $! >"$RUN_DIR/nginx.pid"

  wait_for "http://127.0.0.1:$CLOUD_PORT/"
  wait_for "http://127.0.0.1:$SITE_PORT/Scripts/jquery.min.js" -f
  for p in cloud fastcgi nginx; do
    kill -0 "$(cat "$RUN_DIR/$p.pid")" 2>/dev/null || { echo "$p did not start (a port in use?): see $RUN_DIR/logs" >&2; return 1; }
  done
  echo "site: http://127.0.0.1:$SITE_PORT/  (cloud stand-in: http://127.0.0.1:$CLOUD_PORT/)"
}

case "${1:-start}" in
  start) start ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
