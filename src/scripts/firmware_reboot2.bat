#!/bin/sh
# firmware_reboot2.bat <ip:port>: reboots the board.
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1/reboot2.cgi" || exit 4
