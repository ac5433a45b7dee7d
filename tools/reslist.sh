#!/bin/sh
# Regenerates StreamingAssets/res/reslist.txt, the resource list PResUpdateMgr compares with the
# resource server's: the first line keeps the version (version TAB x.y.z), then one line per bundle
# in StreamingAssets/res: name (the key, without the .ab suffix) TAB size in KB TAB content hash
# (the POSIX cksum CRC). Run it after adding or changing a bundle: sh tools/reslist.sh
cd "$(dirname "$0")/../StreamingAssets/res" || exit 1
version=$(head -n 1 reslist.txt 2>/dev/null | cut -f 2)
LC_ALL=C
export LC_ALL
{
    printf 'version\t%s\n' "${version:-1.0.0}"
    for f in *.ab; do
        set -- $(cksum < "$f")
        printf '%s\t%s\t%s\n' "${f%.ab}" "$(awk -v b="$2" 'BEGIN { printf "%.2f", b / 1024 }')" "$1"
    done
} > reslist.tmp && mv reslist.tmp reslist.txt
