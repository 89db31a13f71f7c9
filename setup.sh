#!/usr/bin/env bash
# Installs the Debian packages the build, the programs and the stand-ins need (run as root on a new machine).
set -euo pipefail
pkgs="mono-complete xvfb xauth gcc make libssl-dev iproute2"
missing=""
for p in $pkgs; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi
