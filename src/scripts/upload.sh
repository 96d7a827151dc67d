#!/bin/sh
# upload.sh <page> <file> <ip:port> <attempts> <timeout s> [preserve word]: what the upload
# scripts share. Posts the file as the body of the page, with the preserve word as its query,
# and prints the board's reply. Exits 4 when wget fails, 8 when the board reports an upload error.
reply=$(wget -q -O - --no-proxy --tries="$4" --timeout="$5" --post-file="$2" "http://$3/$1${6:+?$6}") || exit 4
echo "$reply"
case "$reply" in
    *"upload error"*) exit 8 ;;
esac
exit 0
