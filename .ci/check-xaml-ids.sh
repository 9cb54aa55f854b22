#!/usr/bin/env bash
# Checks that Views/Controller/ControllerWindow.xaml matches the committed ControllerWindow.g.cs:
# the markup compiler's own copy (obj/**) must have the same connection ids, element types,
# field names and event handlers in its Connect switches. Run after the build.
set -eu
src=$(cd "$(dirname "$0")/../VelbeDor/src" && pwd)
committed=$src/Views/Controller/ControllerWindow.g.cs
# the newest copies the markup compiler wrote (any configuration)
newest() { find "$src/obj" -path "*/Views/Controller/$1" -printf '%T@ %p\n' 2>/dev/null | sort -n | tail -n 1 | cut -d' ' -f2-; }
generated=$(newest ControllerWindow.g.cs)
[ -n "$generated" ] && [ -n "$(newest ControllerWindow.baml)" ] || { echo "check-xaml-ids: build VelbeDor/src first"; exit 1; }

# One line per case: connector|id|type|field| event:handler ...; a statement of another form
# is kept as "?text", so it shows up as a difference unless both sides have it.
cases() {
  sed -E -n \
    -e 's/.*IComponentConnector\.Connect\(.*/MODE C/p' \
    -e 's/.*IStyleConnector\.Connect\(.*/MODE S/p' \
    -e 's/^[[:space:]]*case ([0-9]+):.*/CASE \1/p' \
    -e 's/^[[:space:]]*this\.([A-Za-z0-9_]+) = \(\(([A-Za-z0-9_.]+)\)\(target\)\);.*/FIELD \2 \1/p' \
    -e 's/^[[:space:]]*\(\(([A-Za-z0-9_.]+)\)\(target\)\)\.([A-Za-z0-9_]+) \+= new [A-Za-z0-9_.<>]+\(this\.([A-Za-z0-9_]+)\);.*/EVENT \1 \2 \3/p' \
    -e 's/^[[:space:]]*\(\(([A-Za-z0-9_.]+)\)\(target\)\)\.AddHandler\(([A-Za-z0-9_.]+), new [A-Za-z0-9_.<>]+\(this\.([A-Za-z0-9_]+)\)\);.*/EVENT \1 \2 \3/p' \
    -e 's/^[[:space:]]*this\.[A-Za-z0-9_]+\.([A-Za-z0-9_]+) \+= new [A-Za-z0-9_.<>]+\(this\.([A-Za-z0-9_]+)\);.*/EVENT - \1 \2/p' \
    -e 's/^[[:space:]]*this\.[A-Za-z0-9_]+\.AddHandler\(([A-Za-z0-9_.]+), new [A-Za-z0-9_.<>]+\(this\.([A-Za-z0-9_]+)\)\);.*/EVENT - \1 \2/p' \
    -e 's/^[[:space:]]*eventSetter\.Event = ([A-Za-z0-9_.]+);.*/SETEV \1/p' \
    -e 's/^[[:space:]]*eventSetter\.Handler = new [A-Za-z0-9_.<>]+\(this\.([A-Za-z0-9_]+)\);.*/SETH \1/p' \
    -e 's/^[[:space:]]*\(\(([A-Za-z0-9_.]+)\)\(target\)\)\.Setters\.Add\(eventSetter\);.*/SETADD \1/p' \
    -e 's/^[[:space:]]*return;.*/RETURN/p' \
    -e '/^(MODE|CASE|FIELD|EVENT|SET|RETURN)/!{/\(target\)|this\./s/^[[:space:]]*/OTHER /p}' "$1" |
  awk 'function short(s) { sub(/.*\./, "", s); return s }
       function ev(s) { s = short(s); sub(/Event$/, "", s); return s }
       function flush() { if (id != "") print mode "|" id "|" type "|" field "|" evs; id = "" }
       $1 == "MODE" { flush(); mode = $2 }
       $1 == "CASE" { flush(); id = $2; type = ""; field = ""; evs = "" }
       $1 == "FIELD" { type = short($2); field = $3 }
       $1 == "EVENT" { if ($2 != "-") type = short($2); evs = evs " " ev($3) ":" $4 }
       $1 == "SETEV" { setev = ev($2) }
       $1 == "SETH" { evs = evs " " setev ":" $2 }
       $1 == "SETADD" { type = short($2) }
       $1 == "OTHER" { $1 = ""; evs = evs " ?" $0 }
       $1 == "RETURN" { flush() }
       END { flush() }' | sort -t'|' -k1,1 -k2,2n
}

if diff <(cases "$committed") <(cases "$generated"); then
  echo "check-xaml-ids: ControllerWindow.xaml matches the committed ControllerWindow.g.cs ($(cases "$generated" | wc -l) connections)"
else
  echo "check-xaml-ids: ControllerWindow.xaml differs from the committed ControllerWindow.g.cs (< committed, > generated)"
  exit 1
fi
