#!/bin/sh
# get_sn_from_support_page.bat <ip:port>: prints the board's support page (title, serial and model number, firmware date).
wget -q -O - --no-proxy --tries=3 --timeout=20 "http://$1/support.htm" || exit 4
