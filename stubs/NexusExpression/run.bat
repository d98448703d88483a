#!/bin/sh
# Stand-in for Nexus Expression, which the report launches: it prints the arguments it gets and the
# arrays listed in the descriptor file that --arrays names.
echo "Nexus Expression stand-in, in $(pwd)"
for arg in "$@"; do
    echo "argument: $arg"
    case "$arg" in
        --arrays=*) descriptor="${arg#--arrays=}" ;;
    esac
done
if [ -n "$descriptor" ]; then
    echo "arrays in $descriptor:"
    tail -n +3 "$descriptor" | cut -f1
fi
