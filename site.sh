#!/usr/bin/env bash
# QUATENEX 开发环境：./site.sh install | build | start | stop | test
# 端口都在这里（SQL Server 替代服务的端口取自 web.config 的 ConnectionString）。
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
HTTP_PORT=${HTTP_PORT:-8090}
FCGI_PORT=${FCGI_PORT:-9090}
SQL_PORT=$(sed -n 's/.*Data Source=127\.0\.0\.1,\([0-9]*\).*/\1/p' web.config)
RUN=$ROOT/.run
export QUATENEX_URL=http://127.0.0.1:$HTTP_PORT QUATENEX_DIR=$ROOT

install() {
  local need=""
  for p in mono-devel mono-fastcgi-server4 nginx-light libmono-i18n4.0-all; do
    dpkg -s $p >/dev/null 2>&1 || need="$need $p"
  done
  if [ -n "$need" ]; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
  fi
}

build() {
  for p in stubs/AjaxPro stubs/AspNetPager stubs/LTP.Common 012_Output/src/Output/Webftp/Library/Milanor.WebUI.WebFtp; do
    dotnet build "$p" -c Release -o bin -nologo -v q
  done
  dotnet build stubs/SqlServer -c Release -nologo -v q
}

wait_port() {
  for i in $(seq 1 120); do
    (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0
    sleep 0.5
  done
  echo "port $1 did not open" >&2; return 1
}

start() {
  stop
  mkdir -p "$RUN"
  dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll --port "$SQL_PORT" --schema App_Data/QUATENEX.sql $EXTRA_SQL > "$RUN/sqlserver.log" 2>&1 &
  echo $! > "$RUN/sqlserver.pid"
  MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
  echo $! > "$RUN/fastcgi.pid"
  sed -e "s#@ROOT@#$ROOT#g" -e "s#@RUN@#$RUN#g" -e "s#@HTTP_PORT@#$HTTP_PORT#g" -e "s#@FCGI_PORT@#$FCGI_PORT#g" nginx.conf > "$RUN/nginx.conf"
  nginx -c "$RUN/nginx.conf"
  wait_port "$SQL_PORT"; wait_port "$FCGI_PORT"; wait_port "$HTTP_PORT"
  echo "QUATENEX: $QUATENEX_URL"
  echo "  首页:       $QUATENEX_URL/005_Zhuanti/src/SeltaroFileShare/Default.aspx"
  echo "  首页 (2):   $QUATENEX_URL/006_QUATENEX/src/QUATENEX/Default.aspx"
  echo "  上传:       $QUATENEX_URL/001_Column1/src/Column1/upload_first.aspx"
  echo "  专题管理:   $QUATENEX_URL/003_manager/src/manager/File/Article_Manage.aspx"
  echo "  目录管理:   $QUATENEX_URL/003_manager/src/manager/MoveTest.aspx"
  echo "  用户管理:   $QUATENEX_URL/007_UserInfo/src/Manager/UserInfo/userlist.aspx"
}

stop() {
  [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
  for n in fastcgi sqlserver; do
    if [ -f "$RUN/$n.pid" ]; then kill "$(cat "$RUN/$n.pid")" 2>/dev/null || true; rm -f "$RUN/$n.pid"; fi
  done
  pkill -f "fastcgi-mono-server4.*$FCGI_PORT" 2>/dev/null || true
  sleep 0.5
}

run_tests() {
  install; build
  EXTRA_SQL="--schema tests/data/testdata.sql"
  trap stop EXIT
  start
  dotnet test tests -nologo
}

EXTRA_SQL="${EXTRA_SQL:-}"
case "${1:-}" in
  install) install ;;
  build) build ;;
  start) install; build; start ;;
  stop) stop ;;
  test) run_tests ;;
  *) echo "usage: $0 install|build|start|stop|test"; exit 2 ;;
esac
