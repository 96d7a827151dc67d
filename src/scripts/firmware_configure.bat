#!/bin/sh
# firmware_configure.bat <ip:port>: resets the board's settings to their defaults.
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1/configure.cgi" || exit 4
