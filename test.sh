#!/bin/sh
# Builds every part and runs every test (README's test command).
set -e
cd "$(dirname "$0")"
dotnet build shop.slnx
# The tests' site and SQL Server: start-shop.sh on its default ports (the site at 127.0.0.1:8080, the
# stand-in at 127.0.0.1:1433, as tests/App.config expects) with the shop's schema in a new data folder;
# stopped when this script ends, whatever the result.
data=$(mktemp -d)
SHOP_DATA=$data ./start-shop.sh >"$data/log" 2>&1 &
site=$!
trap 'kill $site 2>/dev/null; wait $site; rm -rf "$data"' EXIT
trap 'exit 1' INT TERM
until grep -q http: "$data/log"; do
	kill -0 $site 2>/dev/null || { cat "$data/log"; exit 1; }
	sleep 0.2
done
# Garmenix's tests show real forms: they run on a virtual X display, with MONO_IOMAP=all as Garmenix runs (README).
# Their temporary files go into the data folder, which goes with them.
TMPDIR=$data MONO_IOMAP=all xvfb-run -a dotnet test shop.slnx --no-build
