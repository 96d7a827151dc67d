#!/bin/sh
# flush_from_arp_cache.bat: forgets the ARP cache, so a board that changed its address is found.
ip neigh flush all >/dev/null 2>&1 || exit 10
