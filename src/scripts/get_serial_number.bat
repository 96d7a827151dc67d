#!/bin/sh
# get_serial_number.bat <ip:port>: prints the board's init page, whose download link carries the serial number.
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1/init.htm" || exit 4
