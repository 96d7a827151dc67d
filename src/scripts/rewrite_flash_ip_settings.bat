#!/bin/sh
# rewrite_flash_ip_settings.bat <ip:port> <page> <form data>: posts new network settings.
wget -q -O - --no-proxy --tries=3 --timeout=20 --post-data="$3" "http://$1/$2" || exit 4
