#!/bin/sh
# Starts the shop's site on this machine: builds it when needed, starts the SQL Server stand-in
# (stubs/SqlServer) with the shop's schema, fastcgi-mono-server4 and nginx on 127.0.0.1, and prints
# the address of the first page. Stopping it (Ctrl-C, or TERM) ends what it started.
# SHOP_PORT (8080) is the site's port, SHOP_FCGI_PORT (9000) the FastCGI server's, SHOP_DATA the
# stand-in's data folder (.run/data); the site's web.config names the stand-in at 127.0.0.1:1433.
set -e
cd "$(dirname "$0")"
top=$(pwd)
port=${SHOP_PORT:-8080}
fcgi=${SHOP_FCGI_PORT:-9000}
data=${SHOP_DATA:-$top/.run/data}
run=$top/.run/site-$port
site=$top/shopWeb/src
mkdir -p "$data" "$run"

dotnet build -v q shopWeb/shopWeb.csproj >"$run/build.log" || { cat "$run/build.log"; exit 1; }
dotnet build -v q stubs/SqlServer >>"$run/build.log" || { cat "$run/build.log"; exit 1; }
# The web controls' example page is served from the site's root.
ln -sf "$top/Com.LanviLor.WebControls/example/WebControls.aspx" "$site/WebControls.aspx"

pids=
trap 'kill $pids 2>/dev/null; wait' EXIT
trap 'exit 0' INT TERM
started() { until grep -q "$2" "$1" 2>/dev/null; do sleep 0.2; done; }

# The shop's database is made from its schema the first time, and kept in the data folder after.
script=; [ -f "$data/shop.db" ] || script="--script shopWeb/shop.sql"
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$data" $script >"$run/sqlserver.log" 2>&1 &
pids="$pids $!"
started "$run/sqlserver.log" listening

(cd "$run" && exec fastcgi-mono-server4 --applications=/:"$site" --socket=tcp:127.0.0.1:$fcgi) >"$run/fastcgi.log" 2>&1 &
pids="$pids $!"

[ "$(id -u)" = 0 ] && user="user root;" || user=
cat >"$run/nginx.conf" <<CONF
$user
worker_processes 1;
daemon off;
pid $run/nginx.pid;
events { worker_connections 64; }
http {
	include /etc/nginx/mime.types;
	access_log off;
	client_body_temp_path $run/body; fastcgi_temp_path $run/fastcgi; proxy_temp_path $run/proxy;
	uwsgi_temp_path $run/uwsgi; scgi_temp_path $run/scgi;
	server {
		listen 127.0.0.1:$port;
		charset utf-8;
		location /webctrl_client/ { alias $top/Com.LanviLor.WebControls/webctrl_client/; }
		location / {
			root $site;
			fastcgi_pass 127.0.0.1:$fcgi;
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
		}
	}
}
CONF
nginx -p "$run" -e "$run/error.log" -c "$run/nginx.conf" &
pids="$pids $!"

echo "shop: http://127.0.0.1:$port/BrandList.aspx"
wait
