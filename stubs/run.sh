#!/usr/bin/env bash
# Starts Program under Xvfb with the stand-ins: `bash stubs/run.sh` opens the setup window,
# `bash stubs/run.sh tray` starts the tray. It builds the stand-ins and Program, then gives them
# what they need, unless already set: a token (STUB_TOKEN_DIR: PIN 1234, one certificate) and a
# reader with a card (STUB_READER_DIR).
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
make -s -C "$root/stubs"
dotnet build -v q -nologo "$root/src" >/dev/null
out="$root/src/bin/Debug/net48"

# A text of the blank table is as many spaces as its slice is long.
blank() { printf '%*s' "$(grep -o "DecodeString($1, [0-9]*, [0-9]*)" "$root/src/Localization/StringTable.cs" | sed 's/.*, //; s/)//')" ''; }

if [ -z "${STUB_TOKEN_DIR:-}" ]; then
  export STUB_TOKEN_DIR="$root/stubs/token"
  if [ ! -d "$STUB_TOKEN_DIR" ]; then
    mkdir -p "$STUB_TOKEN_DIR"
    printf 1234 > "$STUB_TOKEN_DIR/pin"
    printf TS0001 > "$STUB_TOKEN_DIR/serial"
    openssl req -x509 -newkey rsa:2048 -nodes -keyout /dev/null -days 90 -outform DER \
      -subj "/CN=Ayse Test/serialNumber=10000000146" -addext "nsComment=$(head -c 4000 /dev/zero | tr '\0' x)" \
      -out "$STUB_TOKEN_DIR/signature.der" 2>/dev/null
  fi
fi
if [ -z "${STUB_READER_DIR:-}" ]; then
  export STUB_READER_DIR="$root/stubs/reader"
  mkdir -p "$STUB_READER_DIR"
  [ -e "$STUB_READER_DIR/Reader 0" ] || printf 3B94110154455354 > "$STUB_READER_DIR/Reader 0"
fi

# TokenLibrary takes the first of its candidate files that exists; on Mono the first that can is
# the file GetText271() in the folder GetText252() of the working folder.
cd "$out"
mkdir -p "$(blank 252)"
cp libtoken.so "$(blank 252)/$(blank 271)"

args=()
[ "${1:-}" = tray ] && args=("$(blank 457)$(blank 217)")
exec xvfb-run -a -s "-screen 0 1280x900x24" mono Program.exe "${args[@]}"
