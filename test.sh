#!/bin/sh
# Builds every part and runs every test (README's test command).
set -e
cd "$(dirname "$0")"
dotnet build shop.slnx
# Garmenix's tests show real forms: they run on a virtual X display, with MONO_IOMAP=all as Garmenix runs (README).
MONO_IOMAP=all xvfb-run -a dotnet test shop.slnx --no-build
