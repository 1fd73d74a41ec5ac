#!/usr/bin/env bash
# Builds, starts the cloud stand-in and the site (on a scratch copy of the install folder with the
# shipped Web.config) and a display for the setup program, runs the tests, stops them all again.
# Ends with a line "N passed, N failed".
set -uo pipefail
top=$(cd "$(dirname "$0")" && pwd)
cd "$top"
dotnet build AzMM.sln -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }

run=$top/build/test-run
RUN_DIR=$run ./site.sh stop
rm -rf "$run" && mkdir -p "$run"
cp -r build/Website "$run/Website"
sed 's/127\.0\.0\.1:8089/127.0.0.1:8099/' MM/Web.config >"$run/Website/Web.config"
export RUN_DIR=$run SITE_DIR=$run/Website SITE_PORT=8098 FCGI_PORT=9098 CLOUD_PORT=8099
export TASKSCHEDULER_DIR=$run/tasks INSTALL_DIR=$top/build REPO_DIR=$top
export SITE_URL=http://127.0.0.1:$SITE_PORT/ CLOUD_URL=http://127.0.0.1:$CLOUD_PORT
export DISPLAY=:98
Xvfb $DISPLAY -noreset -screen 0 1024x768x24 >"$run/xvfb.log" 2>&1 &
xvfb=$!
for i in $(seq 50); do [ -S /tmp/.X11-unix/X${DISPLAY#:} ] && break; sleep 0.2; done
trap './site.sh stop; kill $xvfb 2>/dev/null' EXIT
./site.sh start || { echo "0 passed, 1 failed"; exit 1; }

dotnet test tests/Tests.csproj --no-build -nologo 2>&1 | tee "$run/test.log"
status=${PIPESTATUS[0]}
line=$(grep -E "Failed: +[0-9]+, Passed: +[0-9]+" "$run/test.log" | tail -1)
passed=$(sed -E 's/.*Passed: +([0-9]+).*/\1/' <<<"$line")
failed=$(sed -E 's/.*Failed: +([0-9]+).*/\1/' <<<"$line")
echo "${passed:-0} passed, ${failed:-1} failed"
exit "$status"
