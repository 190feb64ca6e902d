#!/usr/bin/env bash
# ./run.sh test   installs what is missing, builds, starts both sites, runs the tests and stops them
# ./run.sh start  builds and starts both sites behind nginx, and prints the page's URL
# ./run.sh stop   stops them
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
page=http://127.0.0.1:8081/DynamicReportGenerator.aspx

install() {
    local missing=()
    command -v mono >/dev/null || missing+=(mono-complete)
    command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
    command -v nginx >/dev/null || missing+=(nginx-light)
    command -v soffice >/dev/null || missing+=(libreoffice-writer-nogui)
    command -v pdftotext >/dev/null || missing+=(poppler-utils)
    command -v curl >/dev/null || missing+=(curl)
    if [ ${#missing[@]} -gt 0 ]; then
        apt-get update
        DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends "${missing[@]}"
    fi
}

build() {
    dotnet build DocxGenerator.PL.Web/DocxGenerator.PL.Web.csproj
    dotnet build DocxGenerator.SL.WCF/DocxGenerator.SL.WCF.csproj
}

start() {
    stop
    build
    mkdir -p .run
    export MONO_IOMAP=all
    for site in 9081:DocxGenerator.PL.Web 9082:DocxGenerator.SL.WCF; do
        nohup fastcgi-mono-server4 /applications=/:"$root/${site#*:}" /socket=tcp:127.0.0.1:${site%%:*} \
            > ".run/${site#*:}.log" 2>&1 &
        echo $! > ".run/${site#*:}.pid"
    done
    nginx -p "$root/" -c "$root/host/nginx.conf" -e .run/nginx-error.log
    for i in $(seq 60); do
        curl -sf -o /dev/null "$page" && curl -sf -o /dev/null "http://127.0.0.1:8082/DocWCFService.svc?wsdl" && break
        sleep 2
    done
    echo "$page"
}

stop() {
    [ -f .run/nginx.pid ] && nginx -p "$root/" -c "$root/host/nginx.conf" -e .run/nginx-error.log -s quit || true
    for pid in .run/*.pid; do
        [ -f "$pid" ] && [ "$pid" != .run/nginx.pid ] && kill "$(cat "$pid")" 2>/dev/null && rm -f "$pid" || true
    done
}

case "${1:-}" in
    test)
        install
        trap stop EXIT
        start
        dotnet test tests/DocxGenerator.Tests/DocxGenerator.Tests.csproj ;;
    start) start ;;
    stop) stop ;;
    *) sed -n '2,4p' "$0"; exit 2 ;;
esac
