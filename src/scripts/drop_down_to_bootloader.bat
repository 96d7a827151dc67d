#!/bin/sh
# drop_down_to_bootloader.bat <ip> <port>: makes a 314/552 board's app start its bootloader.
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1:$2/bootloader.cgi" || exit 4
