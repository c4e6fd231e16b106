#!/usr/bin/env bash
# Builds Hewer_313 and the engine stand-in, then runs the built program through standard input.
set -u
cd "$(dirname "$0")/.."
out=$(mktemp -d); trap 'rm -rf "$out"' EXIT
dotnet build src/Plugins/Hewer_313/Hewer_313 -o "$out/bin" >"$out/build.log" || { cat "$out/build.log"; exit 1; }
gcc -shared -fPIC -o "$out/hewer2014_x64.dll" stubs/hewer2014.c || exit 1
passed=0 failed=0

check() { # name, expected output, expected exit code, actual output, actual exit code
  if [ "$4" == "$2" ] && [ "$5" == "$3" ]; then
    passed=$((passed + 1)); echo "ok $1"
  else
    failed=$((failed + 1)); printf 'FAIL %s: exit %s, output:\n%s\n' "$1" "$5" "$4"
  fi
}

got=$(printf 'Hello\n\nGo 1\nEND\nafter\n' | LD_LIBRARY_PATH="$out" dotnet "$out/bin/Hewer_313.dll"); rc=$?
check relay $'hello\ngo 1\nend' 0 "$got" $rc

got=$(printf 'Hello\n' | dotnet "$out/bin/Hewer_313.dll"); rc=$?
check missing-library 'ERROR file hewer2014_x64.dll not found.' 1 "$got" $rc

echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
