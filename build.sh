#!/usr/bin/env bash
# Installs the Debian packages the build and the programs need (when missing), builds every
# project of BlindShark.slnx, and with "test" runs all tests.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-complete libtaoframework-sdl1.2-cil xvfb xauth fonts-dejavu-core"
missing=""
for p in $packages; do
	dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
	export DEBIAN_FRONTEND=noninteractive
	apt-get update
	apt-get install -y $missing
fi

dotnet build BlindShark.slnx

if [ "${1:-}" = "test" ]; then
	SDL_AUDIODRIVER=dummy MONO_IOMAP=all xvfb-run -a -s "-screen 0 1024x768x24" \
		dotnet test tests/Tests.csproj --no-build
fi
