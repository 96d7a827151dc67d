#!/bin/sh
# zip_files.bat: zips the working folder's logs, std_*.txt, into logs_<date>.zip.
zip "logs_$(date +%Y_%m_%d__%H_%M_%S).zip" std_*.txt || exit 3
