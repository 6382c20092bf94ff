#!/usr/bin/env bash
# Starts the app with what it needs: the SWC API stand-in on 127.0.0.1 in the background (its OTP lines, the
# stand-in for the SMS, show in this terminal), then the host in the foreground reading typed actions.
set -e
cd "$(dirname "$0")/.."
port=${EVNETEC_API_PORT:-5123}
dotnet build EvneTec.sln -v q -nologo "-clp:NoSummary;ErrorsOnly" >&2
dotnet stubs/SwcApi/bin/Debug/net10.0/SwcApi.dll "$port" &
api=$!
trap 'kill $api' EXIT
export EVNETEC_API_URL="http://127.0.0.1:$port/api/"
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
dotnet host/bin/Debug/net10.0/EvneTec.Host.dll
