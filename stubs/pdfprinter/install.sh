#!/usr/bin/env bash
# Stand-in installer of the product's PDF printer (a device, not rebuilt): it starts CUPS,
# adds the cups-pdf queues CysaVoPDF (the product's printer) and Office (a plain printer, made
# the system default), lays out CysaVoPDF's application folder with Debian's Ghostscript in gs/,
# and writes the printer registration to Mono's registry, as the product's installer would.
# Needs root, and Debian's cups, printer-driver-cups-pdf, ghostscript and mono-complete.
set -eu
APP_FOLDER=${CYSAVO_PRINTER_FOLDER:-/opt/CysaVoPDF}
PPD=/usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd

if ! lpstat -r | grep -q "is running"; then
	cupsd
	for i in $(seq 50); do lpstat -r | grep -q "is running" && break; sleep 0.2; done
fi
lpadmin -p CysaVoPDF -v cups-pdf:/ -P "$PPD" -E
lpadmin -p Office -v cups-pdf:/ -P "$PPD" -E
lpadmin -d Office

mkdir -p "$APP_FOLDER/gs"
ln -sf "$(command -v gs)" "$APP_FOLDER/gs/gs"

csharp -e "
var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\CysaVo\PdfWriter\");
key.SetValue(\"DefaultPrinter\", \"CysaVoPDF\");
var printer = key.CreateSubKey(@\"Printers\CysaVoPDF\");
printer.SetValue(\"PATH\", \"$APP_FOLDER\");
printer.SetValue(\"Version\", \"1.0\");
printer.Close(); key.Close();"
echo "CysaVoPDF installed: application folder $APP_FOLDER, PDFs in ~/PDF"
