#!/usr/bin/env bash
# Builds the solution and serves the site on 127.0.0.1:PORT (8080 unless given) until stopped:
# Debian's fastcgi-mono-server4 runs the ASP.NET pages, nginx passes every request to it.
# SP_LIBRARY_ROOT: where the SharePoint stand-in writes library files (default ./libraries).
# MONO_REGISTRY_PATH: where Mono keeps Registry.LocalMachine (default: Mono's own place).
# START_NO_BUILD=1 serves the site as last built.
set -eu
cd "$(dirname "$0")"
PORT=${1:-8080}
FCGI_PORT=$((PORT + 1))
[ -n "${START_NO_BUILD:-}" ] || dotnet build src/ScanningConfiguration.csproj -v q -nologo
export SP_LIBRARY_ROOT=${SP_LIBRARY_ROOT:-$PWD/libraries}
RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
error_log $RUN/error.log;
pid $RUN/nginx.pid;
events { worker_connections 64; }
http {
  access_log off;
  client_max_body_size 50m;
  client_body_temp_path $RUN/body;
  server {
    listen 127.0.0.1:$PORT;
    root $PWD/site;
    location / {
      # A subsite's pages are the site's own: /sub/_layouts/... serves /_layouts/..., and so on.
      rewrite "^/.+?/(_layouts/.*|Shared Documents/Forms/.*)$" /\$1 break;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$PWD/site" /socket=tcp:127.0.0.1:$FCGI_PORT &
FCGI=$!
nginx -p "$RUN" -c "$RUN/nginx.conf" -g 'daemon off;' &
NGINX=$!
trap 'kill $FCGI $NGINX 2>/dev/null; wait; rm -rf "$RUN"' EXIT
trap 'exit 0' INT TERM
echo "Serving http://127.0.0.1:$PORT/_layouts/ScanningConfiguration/LandetorScanConfiguration.aspx"
wait
