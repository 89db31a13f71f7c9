#!/bin/sh
# Stand-in for /bin/ListStorage.sh of the Linux recovery environment: lists the disks as "device,ID_BUS=bus,ID_MODEL=model" separated by ';' (a usb=1 key makes a USB disk).
# It works on the stand-in disks of stubs/device: the disks file in $FDE_DEVICE_DIR (default /tmp/fde-device),
# one disk a line: index device serial size system(1/0) kind(hdd|sed|rst) model [key=value ...].
DIR="${FDE_DEVICE_DIR:-/tmp/fde-device}"
disks() {
    if [ -f "$DIR/disks" ]; then grep -v '^#' "$DIR/disks" | grep -v '^[[:space:]]*$'
    else echo "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB"; fi
}
disks | awk '{ bus = "ata"; for (i = 8; i <= NF; i++) if ($i == "usb=1") bus = "usb";
               printf "%s%s,ID_BUS=%s,ID_MODEL=%s", (n++ ? ";" : ""), $2, bus, $7 }'
