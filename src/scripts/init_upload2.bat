#!/bin/sh
# init_upload2.bat <file> <ip:port> <attempts> <timeout s> <preserve|nopreserve>
exec "$(dirname "$0")/upload.sh" init_upload2.cgi "$@"
