#!/bin/sh
# Stand-in for /bin/getSNByDiskName.sh of the Linux recovery environment: prints the serial number of a disk (argument: its device name).
# It works on the stand-in disks of stubs/device: the disks file in $FDE_DEVICE_DIR (default /tmp/fde-device),
# one disk a line: index device serial size system(1/0) kind(hdd|sed|rst) model [key=value ...].
DIR="${FDE_DEVICE_DIR:-/tmp/fde-device}"
disks() {
    if [ -f "$DIR/disks" ]; then grep -v '^#' "$DIR/disks" | grep -v '^[[:space:]]*$'
    else echo "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB"; fi
}
disks | awk -v disk="$1" '$2 == disk { printf "%s", $3; exit }'
