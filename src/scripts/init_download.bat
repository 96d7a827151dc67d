#!/bin/sh
# init_download.bat <ip:port> <file>: saves the board's init table as the file and prints it.
wget -q -O "$2" --no-proxy --tries=3 --timeout=20 "http://$1/init_download.txt" || exit 4
cat "$2"
