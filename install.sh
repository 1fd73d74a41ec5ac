#!/usr/bin/env bash
# Installs what the build, the host and the tests need (Debian packages, the site's npm packages),
# then builds everything into build/.
set -euo pipefail
cd "$(dirname "$0")"
packages="mono-complete mono-fastcgi-server4 nginx xvfb xdotool curl"
if ! dpkg -s $packages >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $packages
fi
(cd MM && npm ci --no-audit --no-fund)
dotnet build AzMM.sln -nologo
