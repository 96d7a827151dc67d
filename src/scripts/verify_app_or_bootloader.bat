#!/bin/sh
# verify_app_or_bootloader.bat <ip:port>: prints the board's root page, the app's or the bootloader's.
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1/" || exit 4
