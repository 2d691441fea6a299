#!/bin/sh
# Builds every part and runs every test (README's test command).
set -e
cd "$(dirname "$0")"
dotnet build shop.slnx
dotnet test shop.slnx --no-build
