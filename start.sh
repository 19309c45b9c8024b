#!/usr/bin/env bash
# Builds and serves src/ at http://127.0.0.1:8080/ (fastcgi-mono-server4 behind nginx) until Ctrl-C.
# PORT, FCGI_PORT and SITE_DIR choose other ports or another copy of src/; NO_BUILD=1 skips the build.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9123}
SITE_DIR=$(realpath "${SITE_DIR:-src}")
if [ "${NO_BUILD:-}" != 1 ]; then
    dotnet build CeaseFireLibrary
    dotnet build stubs/AjaxControlToolkit
fi
run=$(mktemp -d)
chmod 755 "$run"
sed -e "s|@PORT@|$PORT|" -e "s|@FCGI_PORT@|$FCGI_PORT|" -e "s|@SITE_DIR@|$SITE_DIR|" nginx.conf > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$SITE_DIR" /socket=tcp:127.0.0.1:"$FCGI_PORT" &
fastcgi=$!
trap 'kill $fastcgi 2>/dev/null; rm -rf "$run"' EXIT
echo "Security: http://127.0.0.1:$PORT/LogIn.aspx"
nginx -p "$run" -e "$run/error.log" -c "$run/nginx.conf"
