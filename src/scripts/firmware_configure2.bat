#!/bin/sh
# firmware_configure2.bat <ip:port>: resets the board's settings to their defaults.
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1/configure2.cgi" || exit 4
