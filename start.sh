#!/usr/bin/env bash
# Serves the site in src/ (built first with the README's build command): Mono's FastCGI server on
# 127.0.0.1:$FCGI_PORT behind nginx on 127.0.0.1:$PORT (default 8080). Ctrl-C stops both.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1000))}
RUN=$PWD/.run/$PORT
mkdir -p "$RUN/tmp"
export TMPDIR=$RUN/tmp  # its compiled views, apart from a site on another port
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fcgi;
  proxy_temp_path $RUN/proxy;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$PORT;
    root $PWD/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
FCGI=$!
nginx -c "$RUN/nginx.conf" &
NGINX=$!
trap 'kill $FCGI $NGINX 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
echo "Serving http://127.0.0.1:$PORT/ (FastCGI log: $RUN/fastcgi.log); Ctrl-C stops it"
wait
