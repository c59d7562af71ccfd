#!/bin/bash
# Builds the game and serves src/ with fastcgi-mono-server4 behind nginx on 127.0.0.1:$PORT (8080).
# Ctrl-C stops both.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-$((PORT + 1))}
ROOT=$(pwd)/src

dotnet build src/EconomicGame.csproj -nologo -v quiet

RUN=$(mktemp -d)
mkdir "$RUN/temp"
sed -e "s|@PORT@|$PORT|" -e "s|@FASTCGI_PORT@|$FASTCGI_PORT|" -e "s|@ROOT@|$ROOT|" nginx.conf > "$RUN/nginx.conf"

stop()
{
	trap - INT TERM EXIT
	kill $MONO_PID $NGINX_PID 2>/dev/null || true
	wait 2>/dev/null || true
	rm -rf "$RUN"
	exit
}
trap stop INT TERM EXIT

fastcgi-mono-server4 --applications=/:"$ROOT" --socket=tcp:127.0.0.1:$FASTCGI_PORT &
MONO_PID=$!
nginx -p "$RUN" -c "$RUN/nginx.conf" &
NGINX_PID=$!
echo "http://127.0.0.1:$PORT/Index.aspx"
wait
