#!/bin/sh
# fpga_upload.bat <file> <ip:port> <attempts> <timeout s> <preserve|nopreserve>
exec "$(dirname "$0")/upload.sh" fpga_upload.cgi "$@"
