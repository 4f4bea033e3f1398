#!/usr/bin/env bash
# Stand-in for a printer: starts CUPS and makes the cups-pdf queue "PDF" the default printer,
# so that Print writes a PDF (into ~/PDF of the user who prints) and Print Preview and
# Page settings have a printer. Needs Debian's cups and printer-driver-cups-pdf.
set -e
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.2; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_noopt.ppd
lpadmin -d PDF
