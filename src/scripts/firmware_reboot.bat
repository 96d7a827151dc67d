#!/bin/sh
# firmware_reboot.bat <ip:port>: reboots the board.
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1/reboot.cgi" || exit 4
