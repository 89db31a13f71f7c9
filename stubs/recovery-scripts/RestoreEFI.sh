#!/bin/sh
# Stand-in for /bin/RestoreEFI.sh of the Linux recovery environment: restores the original EFI boot entry of a disk (argument: disk number, 1 = first disk);
# prints 1 when done, 0 when the disk does not exist. The stand-in records it in $FDE_DEVICE_DIR/events.log.
# It works on the stand-in disks of stubs/device: the disks file in $FDE_DEVICE_DIR (default /tmp/fde-device),
# one disk a line: index device serial size system(1/0) kind(hdd|sed|rst) model [key=value ...].
DIR="${FDE_DEVICE_DIR:-/tmp/fde-device}"
disks() {
    if [ -f "$DIR/disks" ]; then grep -v '^#' "$DIR/disks" | grep -v '^[[:space:]]*$'
    else echo "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB"; fi
}
dev=$(disks | awk -v n="$1" 'NR == n { print $2 }')
if [ -z "$dev" ]; then printf 0; exit 1; fi
echo "$(date '+%Y-%m-%d %H:%M:%S') restore-efi $dev" >> "$DIR/events.log"
printf 1
