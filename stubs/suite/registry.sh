#!/usr/bin/env bash
# Stand-in for the asistVoice suite's installer: sets in Mono's registry (~/.mono/registry, which
# starts empty) what the installer sets on Windows, and lays out the suite's folder from this
# repository's builds.
#   HKCU\software\evririo\asistVoice DataSet: the data folder (phonedir\okoandroid.ini, the data channel)
#   HKCU\SOFTWARE\EVRIRIO\Common Path: a folder with webtext\webtext.exe and help\asistent\okoandroid.htm
#   HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\Run: the key that Windows always has
# registry.sh [DATA FOLDER], by default ~/asistVoice.
set -euo pipefail
repo=$(cd "$(dirname "$0")/../.." && pwd)
data=$(mkdir -p "${1:-$HOME/asistVoice}" && cd "${1:-$HOME/asistVoice}" && pwd)
mkdir -p "$data/phonedir" "$data/common/help"
ln -sfn "$repo/stubs/webtext/bin/Debug/net48" "$data/common/webtext"
ln -sfn "$repo/Dialer/help/asistent" "$data/common/help/asistent"
csharp -e "Microsoft.Win32.Registry.SetValue(@\"HKEY_CURRENT_USER\software\evririo\asistVoice\", \"DataSet\", \"$data\");
Microsoft.Win32.Registry.SetValue(@\"HKEY_CURRENT_USER\SOFTWARE\EVRIRIO\Common\", \"Path\", \"$data/common\");
Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\").Close();"
echo "DataSet=$data"
