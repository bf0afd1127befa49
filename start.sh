#!/bin/sh
# Starts BL-Monitor under Mono from its output folder (its data folder), with stubs/ on PATH,
# passing the directives through; relative paths in /IPSRC:, /EXPORT...: and /STARTDIR: are
# taken from the folder the script is started in.
here=$(cd "$(dirname "$0")" && pwd)
out="$here/DNSBLTracker/bin/Debug/net48"
[ -f "$out/BLMonitor.exe" ] || dotnet build "$here/BLMonitor.sln" >&2 || exit 1
for arg in "$@"; do
  case "$arg" in
    /IPSRC:SQL|/IPSRC:sql) ;;
    /IPSRC:[!/]*|/EXPORT*:[!/]*|/STARTDIR:[!/]*)
      arg="${arg%%:*}:$PWD/${arg#*:}" ;;
  esac
  set -- "$@" "$arg"
  shift
done
cd "$out" && PATH="$here/stubs:$PATH" MONO_IOMAP=all exec mono BLMonitor.exe "$@"
