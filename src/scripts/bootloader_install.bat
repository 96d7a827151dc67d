#!/bin/sh
# bootloader_install.bat <image> <serial port> [-wipe|-eraseapp] [-try<n>]: flashes the
# bootloader through the board's serial ISP with lpc21isp, at 115200 baud with a 12 MHz crystal.
image=$1
port=$2
shift 2
options=""
for option in "$@"; do
    case "$option" in
        # lpc21isp cannot erase the application alone: erasing the whole flash removes it too.
        -eraseapp) options="$options -wipe" ;;
        *) options="$options $option" ;;
    esac
done
case "$image" in
    *.hex|*.HEX) format=-hex ;;
    *) format=-bin ;;
esac
lpc21isp $format $options "$image" "$port" 115200 12000 || exit 5
