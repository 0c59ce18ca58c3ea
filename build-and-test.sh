#!/usr/bin/env bash
# Builds every part (and the stand-ins in stubs/), then runs every test project under mono and Xvfb.
# Ends with one line "N passed, N failed"; exits non-zero on any failure.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build ToolSet.slnx -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }

passed=0; failed=0
for dll in tests/*/bin/Debug/*.Tests.dll; do
    out=$(xvfb-run -a -s "-screen 0 1280x1024x24" mono "$(dirname "$dll")/xunit.console.exe" "$dll" -noshadow -parallel none 2>&1)
    echo "$out"
    line=$(echo "$out" | grep -E "^ *[^ ]+ +Total: " | tail -1)
    total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
    bad=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
    errs=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
    if [ -z "$line" ]; then failed=$((failed + 1)); continue; fi
    passed=$((passed + total - bad)); failed=$((failed + bad + errs))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
