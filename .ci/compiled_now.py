#!/usr/bin/env python3
"""Counts the first commit's .cs and .xaml files that the build compiles, at the paths they have now.
../shared/coverage looks them up at their first-commit paths; the part folders' files have since
moved to src/ (folders by namespace), so this follows each move as git pairs it, or else to the one
new file of the same name."""
import json, os, subprocess

FIRST = "8648633abefcc1441cd5e620f82c2bc2106b59a5"

def git(*args):
    return subprocess.run(["git", *args], capture_output=True, text=True).stdout

now, gone, new = {}, {}, {}
for line in git("-c", "diff.renameLimit=5000", "diff", "-M", "--name-status", FIRST, "HEAD").splitlines():
    f = line.split("\t")
    if f[0].startswith("R"):
        now[f[1]] = f[2]
    elif f[0] in ("A", "D"):
        (new if f[0] == "A" else gone).setdefault(os.path.basename(f[1]), []).append(f[1])
for name, olds in gone.items():
    if len(olds) == 1 and len(new.get(name, [])) == 1:
        now[olds[0]] = new[name][0]
built = set()
for proj in ("Client.csproj", "host/RtcWebuiHost.csproj"):
    out = subprocess.run(["dotnet", "msbuild", proj, "-getItem:Compile", "-getItem:Page"],
                         capture_output=True, text=True).stdout
    items = json.loads(out)["Items"]
    built |= {os.path.relpath(i["FullPath"]) for kind in ("Compile", "Page") for i in items.get(kind, [])}
first = [p for p in git("ls-tree", "-r", "--name-only", FIRST).split() if p.endswith((".cs", ".xaml"))]
n = sum(now.get(p, p) in built for p in first)
print(f"first-commit source files compiled, at their paths now: {n} of {len(first)}, {len(first) - n} left out")
