#!/bin/sh
# firmware_upload.bat <image> <ip> <port> <override port> <attempts> <timeout s>
# An override port other than 0 takes the upload instead of the port.
port=$3
[ "$4" = 0 ] || port=$4
exec "$(dirname "$0")/upload.sh" firmware_upload.cgi "$1" "$2:$port" "$5" "$6"
