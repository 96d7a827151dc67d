#!/bin/sh
# verify_flash_ip.bat <ip:port> <page>: prints the board's network settings page.
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1/$2" || exit 4
