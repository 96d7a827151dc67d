#!/bin/sh
# firmware_upload_noapp.bat <image> <ip> <port> <override port> <attempts> <timeout s>
# Uploads the firmware to the board's bootloader when no app is running.
port=$3
[ "$4" = 0 ] || port=$4
exec "$(dirname "$0")/upload.sh" bootloader_upload.cgi "$1" "$2:$port" "$5" "$6"
