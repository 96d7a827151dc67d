#!/bin/sh
# firmware_upload2.bat <image> <ip:port> <attempts> <timeout s>
exec "$(dirname "$0")/upload.sh" firmware_upload2.cgi "$@"
