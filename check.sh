#!/usr/bin/env bash
# Installs what is missing (Debian's packages), starts the print system and the test servers,
# builds every part and runs every test. Run as root from a clean checkout.
set -eu
cd "$(dirname "$0")"
need="mono-complete xvfb xauth cups printer-driver-cups-pdf ghostscript poppler-utils python3-pyftpdlib openssh-server openssh-client"
missing=$(for p in $need; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi
bash stubs/pdfprinter/install.sh
bash tests/servers/start.sh
xvfb-run -a dotnet test CysaVo.slnx
