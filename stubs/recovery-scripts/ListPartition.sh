#!/bin/sh
# Stand-in for /bin/ListPartition.sh of the Linux recovery environment: lists the partitions of a disk (argument: sda) as "sda1,sda2"; a disk has the number of partitions its partitions=N key gives, 1 without it, 0 for partitions=0.
# It works on the stand-in disks of stubs/device: the disks file in $FDE_DEVICE_DIR (default /tmp/fde-device),
# one disk a line: index device serial size system(1/0) kind(hdd|sed|rst) model [key=value ...].
DIR="${FDE_DEVICE_DIR:-/tmp/fde-device}"
disks() {
    if [ -f "$DIR/disks" ]; then grep -v '^#' "$DIR/disks" | grep -v '^[[:space:]]*$'
    else echo "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB"; fi
}
disks | awk -v disk="$1" '$2 == disk { n = 1; for (i = 8; i <= NF; i++) if ($i ~ /^partitions=/) n = substr($i, 12) + 0;
                                       for (p = 1; p <= n; p++) printf "%s%s%s%d", (p > 1 ? "," : ""), disk, (disk ~ /[0-9]$/ ? "p" : ""), p }'
