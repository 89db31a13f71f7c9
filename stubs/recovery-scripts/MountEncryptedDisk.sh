#!/bin/sh
# Stand-in for /bin/MountEncryptedDisk.sh of the Linux recovery environment: maps an encrypted disk to /dev/edN (mode 0: "0 edN loop disk -1") or mounts a
# partition of it (mode 1: "1 edN loopN disk partition path"). The stand-in keeps the mappings and mounts in
# $FDE_DEVICE_DIR/mounts (one a line: edN loop disk partition path) and creates the mount folder.
# It works on the stand-in disks of stubs/device: the disks file in $FDE_DEVICE_DIR (default /tmp/fde-device),
# one disk a line: index device serial size system(1/0) kind(hdd|sed|rst) model [key=value ...].
DIR="${FDE_DEVICE_DIR:-/tmp/fde-device}"
disks() {
    if [ -f "$DIR/disks" ]; then grep -v '^#' "$DIR/disks" | grep -v '^[[:space:]]*$'
    else echo "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB"; fi
}
mode="$1"; ed="$2"; loop="$3"; disk="$4"; partition="$5"; path="$6"
disks | awk -v disk="$disk" '$2 == disk { found = 1 } END { exit !found }' || { echo "no disk $disk" >&2; exit 1; }
mkdir -p "$DIR"
touch "$DIR/mounts"
grep -v "^$ed $loop " "$DIR/mounts" > "$DIR/mounts.new"; mv "$DIR/mounts.new" "$DIR/mounts"
if [ "$mode" = "1" ]; then
    mkdir -p "$path" || exit 1
    echo "$ed $loop $disk $partition $path" >> "$DIR/mounts"
else
    echo "$ed $loop $disk - -" >> "$DIR/mounts"
fi
echo "/dev/$ed"
