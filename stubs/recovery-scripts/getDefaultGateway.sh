#!/bin/sh
# Stand-in for /bin/getDefaultGateway.sh of the Linux recovery environment: prints the address of the default
# gateway of this machine (from "ip route").
ip route show default 2>/dev/null | awk '$1 == "default" { printf "%s", $3; exit }'
