#!/bin/sh
# Builds every part and runs every test (README's test command).
set -e
cd "$(dirname "$0")"
dotnet build shop.slnx
dotnet build stubs/SqlServer
# The tests' SQL Server (ConnStrBase in tests/App.config): the stand-in on port 14330, in a new data folder,
# with the shop's schema; stopped when this script ends, whatever the result.
data=$(mktemp -d)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$data" --port 14330 --script 005_shop/Data/shop.sql >"$data/log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -rf "$data"' EXIT
trap 'exit 1' INT TERM
until grep -q listening "$data/log"; do
	kill -0 $server 2>/dev/null || { cat "$data/log"; exit 1; }
	sleep 0.2
done
# Garmenix's tests show real forms: they run on a virtual X display.
xvfb-run -a dotnet test shop.slnx --no-build
