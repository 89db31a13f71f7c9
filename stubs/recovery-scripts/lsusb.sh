#!/bin/sh
# Stand-in for /bin/lsusb.sh of the Linux recovery environment: lists the USB network adapters of this machine,
# one a line ("Bus usb Device <interface>: ID <vendor>:<product> <interface>"), from /sys/class/net.
for net in /sys/class/net/*; do
    dev=$(readlink -f "$net/device" 2>/dev/null) || continue
    case "$dev" in
        */usb*)
            usbdev=$dev
            while [ "$usbdev" != "/" ] && [ ! -f "$usbdev/idVendor" ]; do usbdev=$(dirname "$usbdev"); done
            [ -f "$usbdev/idVendor" ] && echo "Bus usb Device $(basename "$net"): ID $(cat "$usbdev/idVendor"):$(cat "$usbdev/idProduct") $(basename "$net")"
            ;;
    esac
done
