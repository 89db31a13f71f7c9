#!/bin/sh
# Stand-in for /etc/init.d/iptables.sh of the Linux recovery environment, which opens the firewall of the
# recovery image for the ports it is given (DNS, DHCP, the policy server, DHCPv6). It does not touch this
# machine's firewall: it keeps the open ports in $FDE_DEVICE_DIR/iptables (default /tmp/fde-device), one a line.
DIR="${FDE_DEVICE_DIR:-/tmp/fde-device}"
mkdir -p "$DIR"
for port in "$@"; do
    case "$port" in
        ''|*[!0-9]*) echo "invalid port $port" >&2; exit 1 ;;
    esac
done
{ [ -f "$DIR/iptables" ] && cat "$DIR/iptables"; for port in "$@"; do echo "$port"; done; } | sort -nu > "$DIR/iptables.new"
mv "$DIR/iptables.new" "$DIR/iptables"
echo "accepting: $(tr '\n' ' ' < "$DIR/iptables")"
