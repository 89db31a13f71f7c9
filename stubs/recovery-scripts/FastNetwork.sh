#!/bin/sh
# Stand-in for /bin/FastNetwork.sh of the Linux recovery environment, which brings the network up by DHCP.
# It does not touch this machine's network: it records the request in $FDE_DEVICE_DIR/events.log (default
# /tmp/fde-device) and prints the IPv4 address each interface has, as the DHCP run would report it.
DIR="${FDE_DEVICE_DIR:-/tmp/fde-device}"
mkdir -p "$DIR"
echo "$(date '+%Y-%m-%d %H:%M:%S') fast-network" >> "$DIR/events.log"
ip -o -4 addr show 2>/dev/null | awk '$2 != "lo" { print $2, $4 }'
