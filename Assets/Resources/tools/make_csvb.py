#!/usr/bin/env python3
"""Writes the Csvb tables under ../GameParameters/ from the readable sources in tables/.

Run: python3 Assets/Resources/tools/make_csvb.py   (from anywhere; no packages needed)

A source tables/<Name>.json gives GameParameters/<Name>.bytes:
  "class"    the game class a row is read into (for the reader; not used here)
  "fields"   "<int|float|string> <field>" in the class's field order (the reader maps fields by position)
  "defaults" values for fields a row leaves out (otherwise 0, 0.0 or "")
  "rows"     the records; keys starting with "#" are comments
  "indexed_by" (optional) a field whose value is the record's number: rows go there, gaps are blank rows

Layout, as Csvb<T> reads it (little-endian, one block):
  top header   32 bytes: "CSVB" "v100" blockMax formOffset strOffset vFormOffset vDataOffset mappingAddr
  block header 40 bytes: formID[16] flag recordMax recordSize fieldMax formOffset(from top formOffset) dataOffset
  form         one u32 type per field: 2 = S32, 3 = F32, 7 = VSTRING (offset into the string pool)
  data         recordMax records of fieldMax u32 slots
  strings      zero-terminated UTF-8
"""
import json, os, struct, sys

TYPES = {"int": 2, "float": 3, "string": 7}
HERE = os.path.dirname(os.path.abspath(__file__))
OUT = os.path.join(HERE, "..", "GameParameters")


def build(name, src):
	fields = [f.split() for f in src["fields"]]
	defaults = src.get("defaults", {})
	rows = src["rows"]
	key = src.get("indexed_by")
	if key:  # the code reads record N as the row whose key is N: place rows so, the gaps blank
		at = {r[key]: r for r in rows}
		rows = [at.get(i, {key: i}) for i in range(max(at) + 1)]
	known = {n for _, n in fields}
	pool, offsets = bytearray(), {}
	data = bytearray()
	for i, row in enumerate(rows):
		extra = [k for k in row if not k.startswith("#") and k not in known]
		if extra:
			sys.exit("%s row %d: unknown fields %s" % (name, i, extra))
		for kind, field in fields:
			v = row.get(field, defaults.get(field))
			if kind == "int":
				data += struct.pack("<i", int(v or 0))
			elif kind == "float":
				data += struct.pack("<f", float(v or 0))
			else:
				s = "" if v is None else str(v)
				if s not in offsets:
					offsets[s] = len(pool)
					pool += s.encode("utf-8") + b"\0"
				data += struct.pack("<I", offsets[s])
	form_off = 32 + 40
	data_off = form_off + 4 * len(fields)
	str_off = data_off + len(data)
	top = b"CSVB" + b"v100" + struct.pack("<i5I", 1, form_off, str_off, 0, 0, 0)
	block = name.encode("ascii")[:16].ljust(16, b"\0") + struct.pack("<IiiIII", 0, len(rows), 4 * len(fields), len(fields), 0, data_off)
	form = b"".join(struct.pack("<I", TYPES[k]) for k, _ in fields)
	return top + block + form + bytes(data) + bytes(pool)


def main():
	os.makedirs(OUT, exist_ok=True)
	src_dir = os.path.join(HERE, "tables")
	for file in sorted(os.listdir(src_dir)):
		if not file.endswith(".json"):
			continue
		name = file[:-5]
		with open(os.path.join(src_dir, file), encoding="utf-8") as f:
			src = json.load(f)
		blob = build(name, src)
		with open(os.path.join(OUT, name + ".bytes"), "wb") as f:
			f.write(blob)
		print("%-28s %4d rows %6d bytes" % (name, struct.unpack_from("<i", blob, 52)[0], len(blob)))


if __name__ == "__main__":
	main()
