#!/usr/bin/env bash
# Builds every project of ELRORIA.slnx and runs every test assembly under Mono and Xvfb.
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build ELRORIA.slnx -c Release -nologo -clp:ErrorsOnly || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
dlls=$(ls tests/*/bin/Release/net48/*.Tests.dll 2>/dev/null)
[ -n "$dlls" ] || { echo "no test assemblies"; exit 1; }
log=$(mktemp)
# -parallel none: Mono's type loader races when test collections run at once (TypeLoadException).
timeout 1800 xvfb-run -a mono "$runner" $dlls -noshadow -parallel none | tee "$log"
rc=${PIPESTATUS[0]}
awk -F'[:,]' '/ Total: /{t+=$2; f+=$6+$4; s+=$8} END{printf "%d passed, %d failed, %d skipped\n", t-f-s, f, s}' "$log"
rm -f "$log"
exit $rc
