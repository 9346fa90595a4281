#!/usr/bin/env bash
# Runs the ClientBase example under Mono inside Xvfb with the working area given as
# "x, y, w, h" (default: a 40 px bar at the bottom of 1920x1080).
area="${1:-0, 0, 1920, 1040}"
exe="$(dirname "$0")/ClientBase.Example/bin/Debug/net48/ClientBase.Example.exe"
xvfb-run -a -s "-screen 0 1920x1080x24 -noreset -extension RANDR" bash -c '
  xprop -root -f _NET_CURRENT_DESKTOP 32c -set _NET_CURRENT_DESKTOP 0
  xprop -root -f _NET_WORKAREA 32c -set _NET_WORKAREA "$1"
  MONO_IOMAP=all mono "$2"' _ "$area" "$exe"
