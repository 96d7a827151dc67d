#!/bin/sh
# dict_upload.bat <file> <ip:port> <attempts> <timeout s> <preserve|nopreserve>
exec "$(dirname "$0")/upload.sh" dict_upload.cgi "$@"
