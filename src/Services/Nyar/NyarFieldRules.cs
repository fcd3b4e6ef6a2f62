using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Garrivo.Services.Nyar;

// What the editor knows about each field before anyone types it: the range it must
// stay in, what a mistake does, whether the server saves it at all. A field isn't a
// string: it's a number between two bounds, a unit, a list of units with counts, a
// boss list, or a place to sit — and the window's right to allow saving is taken
// from here rather than from each control's own say-so.
internal static class NyarFieldRules
{
        // ── the server's own numbers ─────────────────────────────────────
        public const int MinPursuit = 15;
        /// <summary>
        /// Spec's action.pursuit case reads MinPursuit and MaxPursuit.
        /// </summary>
        public const int MaxPursuit = 600;     // the server's longest wave
        public const int MaxPools = 8;
        public const int MaxPoolMembers = 30;
        public const int MaxPoolName = 24;
        public const int MaxUnitEntries = 10;
        public const int MaxUnitCount = 500;
        public const int MaxWaveUnits = 500;
        public const int MaxBossEntries = 3;
        public const int MaxBossCount = 3;     // per entry
        public const int MaxRollBosses = 5;
        public const int MaxWaveBosses = 5;
        public const int MaxNameLength = 96;
        public const int MaxListChars = 4000;
        public const int MaxWave = 10;         // pursuit waves
        public const int MaxFactions = 5;
        /// <summary>
        /// Spec's behaviour.range, location.near and location.far cases read these bounds.
        /// </summary>
        public const int MinHuntRange = 10;
        public const int MaxHuntRange = 60;
        public const int MinNear = 10;
        public const int MaxNear = 60;
        public const int MinFar = 15;
        public const int MaxFar = 80;
        // A pool command on the wire, in bytes.
        public const int MaxCommandBytes = 450;

        // ── the specs ────────────────────────────────────────────────────

        private static NyarSpec I(string field, string label, int min, int max,
            int step = 1, string unit = "", bool none = false, params decimal[] presets) =>
            new NyarSpec
            {
                Field = field, Label = label, Kind = NyarKind.Int,
                Min = min, Max = max, Step = step, Unit = unit,
                NoneAllowed = none, Presets = presets,
            };

        private static NyarSpec D(string field, string label, decimal min, decimal max,
            bool none, params decimal[] presets) =>
            new NyarSpec
            {
                Field = field, Label = label, Kind = NyarKind.Dec2,
                Min = min, Max = max, Step = 0.1m, Unit = "×",
                NoneAllowed = none, Presets = presets,
            };

        private static NyarSpec T(string field, string label, int maxLen) =>
            new NyarSpec { Field = field, Label = label, Kind = NyarKind.Text, MaxLength = maxLen };

        /// <summary>The spec for a schema key, or null when the key isn't a simple
        /// range at all (a list, a pick, a tick box).</summary>
        public static NyarSpec Spec(string field, bool apocalypse = false)
        {
            // One shape instead of three: a wave at index 1 and a pool's wave at
            // index 0 are the same rule, so a field somebody several waves down
            // still finds it.
            var g = Generic(field ?? "");
            switch (g)
            {
                case "name": return T(field, "Name", 40);

                case "durationSeconds":
                    // The apocalypse duration runs from 10 minutes to 7 days in 10-minute steps.
                    // Other modes run from 30 s to 2 h in 30 s steps.
                    return apocalypse
                        ? I(field, "Duration", 600, 604800, 600, "s", false,
                            3600m, 21600, 86400, 604800)
                        : I(field, "Duration", 30, 7200, 30, "s", false,
                            300m, 600, 900, 1800);
                case "conditions.minPlayers":
                    return I(field, "Min players online", 0, 100, 1, "", false, 0m, 1, 2, 5);
                case "conditions.cooldownMinutes":
                    return I(field, "Cooldown", 0, 10080, 5, "min", false,
                        0m, 30, 60, 1440);
                case "conditions.chancePercent":
                    return I(field, "Chance", 1, 100, 5, "%", false, 25m, 50, 100);

                case "action.waves":
                    return I(field, "Waves", 1, 10, 1);
                case "action.intervalSeconds":
                    return I(field, "Seconds between waves", 10, 600, 5, "s", false,
                        30m, 60, 120);
                case "action.radius":
                    return I(field, "Spawn radius", 2, 30, 1, "m", false, 5m, 10, 20);
                case "action.pursuit":
                    return Named(I(field, "Pursuit", MinPursuit, MaxPursuit, 15, "s", true, 30m, 60, 120, 300),
                        "no pursuit");

                case "action.modifiers.level":
                case "action.waveList.N.units.M.level":
                    return Named(I(field, "Level", 1, 120, 1, "", true, 30m, 60, 80),
                        "units' own");
                case "action.modifiers.levelDelta":
                case "action.waveList.N.units.M.levelDelta":
                    var shift = I(field, "Level shift", -5, 5, 1, "", true, -2m, 2, 5);
                    shift.Signed = true;
                    return Named(shift, "no shift");
                case "action.waveList.N.afterSeconds":
                    return Named(I(field, "Starts after", 10, 3600, 5, "s", true,
                        30m, 60, 120), "no timer");

                case "action.goal.radius":
                    return I(field, "Goal radius", 10, 100, 5, "m", false, 20m, 50);
                case "action.goal.name":
                    return T(field, "Goal name", 32);
                case "action.hordes.count":
                    return I(field, "Hordes", 1, 10, 1);
                case "action.hordes.everyMinutes":
                    return I(field, "Horde every", 5, 1440, 5, "min", false,
                        15m, 30, 60);
                case "action.hordes.size":
                    return I(field, "Horde size", 5, 500, 5, "", false, 10m, 30, 100, 200);
                case "action.roamers.max":
                    return I(field, "Max roamers", 1, 500, 5, "", false, 25m, 100, 250);
                case "action.marchSpeed":
                    var ms = D(field, "March speed", 0.5m, 5.0m, false, 1m, 2, 3);
                    ms.Unit = "m/s";
                    return ms;
                case "action.destination.radius":
                    return I(field, "Arrival radius", 10, 100, 5, "m", false, 20m, 30, 50);
                case "action.destination.name":
                    return T(field, "Destination name", 40);

                case "action.origins.count":
                    return I(field, "Places", 1, 10, 1, "", false, 1m, 3, 5);
                case "action.origins.minNatives":
                    return I(field, "Natives at each", 1, 20, 1, "", false, 3m, 5, 10);
                case "action.origins.minSpacing":
                    return I(field, "Apart at least", 100, 2000, 50, "m", false,
                        200m, 300, 500);
                case "action.origins.perOrigin":
                    return I(field, "Undead per place", 1, 100, 5, "", false,
                        5m, 10, 20);
                case "action.infest.hunters":
                case "action.hunters":
                    return I(field, "Hunters", 0, 100, 5, "%", false, 0m, 25, 50, 75);
                case "action.driftRadius":
                case "action.infest.driftRadius":
                    return I(field, "Drift radius", 0, 2000, 50, "m", false,
                        0m, 200, 400, 800);
                case "action.start.minDistance":
                    return I(field, "Hotspot at least", 100, 3000, 50, "m", false,
                        300m, 500, 1000);

                case "behaviour.range":
                    return I(field, "Hunt range", MinHuntRange, MaxHuntRange, 5, "m", false, 20m, 30, 60);
                case "location.near":
                    return I(field, "Nearest", MinNear, MaxNear, 5, "m", false, 20m, 30);
                case "location.far":
                    return I(field, "Farthest", MinFar, MaxFar, 5, "m", false, 30m, 40, 60);
            }

            // The little-known rules, under every path they live at.
            foreach (var b in SpreadBlocks)
            {
                // SpreadBlocks is checked in order, and each prefix ends with a dot.
                // "action.infest.spread." comes before "action.spread." but the two never overlap,
                // because StartsWith is anchored at the start.
                if (!g.StartsWith(b, StringComparison.Ordinal)) continue;
                switch (g.Substring(b.Length))
                {
                    case "perKillMin":
                        return I(field, "Per kill, at least", 0, 3, 1, "", false,
                            0m, 1, 2);
                    case "perKillMax":
                        return I(field, "Per kill, at most", 0, 3, 1, "", false,
                            1m, 2, 3);
                    case "max":
                        return I(field, "Most alive", 1, 500, 10, "", false, 100m, 200, 400);
                    case "perMinute":
                        return I(field, "Per minute", 1, 30, 1, "", false, 10m, 20, 30);
                }
            }
            // A modifier key is accepted both on the event and inside a wave entry. The range is
            // 0.5–3 with "none" meaning ×1.
            foreach (var k in ModifierKeys)
            {
                if (g == "action.modifiers." + k ||
                    g == "action.waveList.N.units.M." + k)
                    return Named(D(field, ModifierLabel(k), 0.5m, 3.0m, true,
                        1m, 1.5m, 2), "×1 (off)");
            }
            foreach (var k in StatKeys)
            {
                // Stat multipliers go down to 0.1 and have no "none"; a stat always holds a
                // number.
                if (g == "action.stats." + k)
                    return D(field, StatLabel(k), 0.1m, 3.0m, false, 1.25m, 1.5m, 2);
            }
            // Lists, picks, tick boxes and the spread's pool land here. The caller then checks
            // them with their own Check… method.
            return null;
        }

        /// <summary>The spread block a path belongs to, in any form (a wave's one wears
        /// its wave's little number), or null when it isn't one.</summary>
        public static string SpreadBlockOf(string field)
        {
            // The first block that matches wins; the blocks don't overlap, since each is a
            // different prefix.
            foreach (var block in SpreadBlocks)
                if (IsSpreadKey(field, block)) return block;
            return null;
        }

        private static NyarSpec Named(NyarSpec s, string noneLabel)
        {
            s.NoneLabel = noneLabel;
            return s;
        }
        // The modifier fields, kept apart from StatKeys: they are different keys.
        private static readonly string[] ModifierKeys =
            { "maxHealth", "power", "moveSpeed", "attackSpeed" };
        private static string ModifierLabel(string k) => k switch
        {
            "maxHealth" => "Health ×",
            "power" => "Power ×",
            "moveSpeed" => "Move speed ×",
            _ => "Attack speed ×",
        };
        private static readonly string[] StatKeys =
            { "physicalPower", "spellPower", "maxHealth", "attackSpeed", "moveSpeed" };
        private static string StatLabel(string k) => k switch
        {
            "physicalPower" => "Physical power ×",
            "spellPower" => "Spell power ×",
            "maxHealth" => "Max health ×",
            "attackSpeed" => "Attack speed ×",
            _ => "Move speed ×",
        };

        public static readonly string[] SpreadBlocks =
            { "action.infest.spread.", "action.spread.", "action.growth." };

        /// <summary>The same key at wave index 0 — a pool's config is the wave's
        /// model one level down, so both wear one shape.</summary>
        public static string Generic(string field)
        {
            // The caller's string is never changed; the split works on a copy, and unchanged keys
            // come back identical.
            var p = field.Split('.');
            if (p.Length >= 3 && p[0] == "action" && p[1] == "waveList")
            {
                // Only an all-digit segment is replaced; "action.waveList.x" keeps its text and
                // matches no case.
                if (IsDigits(p[2])) p[2] = "N";
                // units.M.name — M is the entry's index, waveList.N.units.M.name its
                // wave's.
                if (p.Length >= 5 && p[3] == "units" && IsDigits(p[4])) p[4] = "M";
            }
            return string.Join(".", p);
        }

        /// <summary>The first rule a value breaks, phrased for the field's own label
        /// — or null when it's the kind of thing this field holds. Presence is reported
        /// by the caller (a pill knows its own wording); this is for a value that's
        /// already there and wrong.</summary>
        public static string CheckValue(NyarSpec s, string value)
        {
            var v = (value ?? "").Trim();
            // A field with no spec is never refused here.
            if (s == null) return null;
            if (v.Length == 0)
            {
                // An empty box is an error even where "none" is allowed; the author must press the
                // none button, which writes the literal "none".
                return s.NoneAllowed
                    ? $"Pick a value ({s.RangeText}) or press {Cap(s.NoneLabel)}."
                    : $"Type a value: {s.RangeText}.";
            }
            // "none" passes only where the spec allows it; elsewhere it fails as a number or as
            // text.
            if (s.NoneAllowed && v == "none") return null;
            switch (s.Kind)
            {
                case NyarKind.Int:
                    if (!TryInt(s, v, out var n))
                        return s.Label + " must be a whole number, " + s.RangeText + ".";
                    return n < s.Min || n > s.Max
                        ? $"{s.Label} must be {s.RangeText} ({v} is outside)."
                        : null;
                case NyarKind.Dec2:
                    // At most two decimals; a stat multiplier must be written
                    // with one or two places after its dot.
                    if (!TryDec2(v, out var d, s.Field.StartsWith("action.stats.", StringComparison.Ordinal)))
                        return s.Label + " must be a number like 1.5 (at most two decimals), " + s.RangeText + ".";
                    return d < s.Min || d > s.Max
                        ? $"{s.Label} must be {s.RangeText} ({v} is outside)."
                        : null;
                default:
                    // Text.
                    if (v.Length > s.MaxLength)
                        return $"{s.Label} is {v.Length} characters; the most is {s.MaxLength}.";
                    // Control characters are refused here too, though the message names only < and
                    // >.
                    foreach (var c in v)
                        if (c == '<' || c == '>' || char.IsControl(c))
                            return s.Label + " can't contain < or >.";
                    return null;
            }
        }

        // An int field: a string of nines is rejected rather than wrapped to
        // something in range.
        private static bool TryInt(NyarSpec s, string v, out int n)
        {
            n = 0;
            // A signed value is at most two characters, so "+5", "-5" and "10" parse but "+10"
            // doesn't. The level shift range, −5 to 5, fits inside that.
            if (s.Signed)
                return v.Length <= 2 &&
                       int.TryParse(v, NumberStyles.AllowLeadingSign,
                           CultureInfo.InvariantCulture, out n);
            // NumberStyles.None refuses signs, spaces and group separators. A number too large for
            // int fails to parse instead of wrapping, so "99999999999" is an error rather than a
            // value in range.
            return int.TryParse(v, NumberStyles.None, CultureInfo.InvariantCulture, out n);
        }

        private static bool TryDec2(string v, out decimal d, bool stat)
        {
            d = 0;
            // Short, no leading or trailing dot; stats read to two places only.
            if (v.Length == 0 || v.Length > 6 || v[0] == '.' || v[v.Length - 1] == '.')
                return false;
            var dot = v.IndexOf('.');
            // For stats, "1" (no dot) passes, "1.5" and "1.25" pass, and "1.255" fails here before
            // the rounding check.
            if (stat && dot > 0 && (v.Length - dot - 1 is < 1 or > 2)) return false;
            // A plain decimal: no sign word, no caps, nothing silent (NaN, Infinity).
            if (!decimal.TryParse(v, NumberStyles.AllowDecimalPoint,
                    CultureInfo.InvariantCulture, out d)) return false;
            // The rounding check catches a third decimal in non-stat fields: 1.255 rounds to 1.26
            // and is refused.
            return decimal.Round(d, 2) == d;
        }

        // The number a value's range is about as a decimal — false when it isn't one
        // (a word, the empty field).
        public static bool TryRead(NyarSpec s, string value, out decimal d)
        {
            d = 0;
            var v = (value ?? "").Trim();
            if (s == null || v.Length == 0 || v == "none") return false;
            if (s.Kind == NyarKind.Int)
            {
                if (!TryInt(s, v, out var n)) return false;
                d = n;
                return true;
            }
            // The decimal path doesn't apply TryDec2's shape rules; a value CheckValue would
            // refuse can still be read here for stepping or the echo.
            return decimal.TryParse(v, NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture, out d);
        }

        /// <summary>The next step up or down, kept inside the range and snapped to the
        /// field's step — what ◂ ▸ do when the author would rather press than type.
        /// A value that isn't a number (or isn't there) steps from the floor, or from
        /// ×1 for a multiplier, so one tap always does something.</summary>
        public static string Step(NyarSpec s, string value, int dir)
        {
            if (s == null || s.Kind == NyarKind.Text) return value;
            bool has = TryRead(s, value, out var d);
            // With no readable number, stepping up starts one step below Min so that the first tap
            // gives Min itself. Pursuit starts at 0 and steps to 15. Chance starts at 1 − 5 = −4,
            // steps to 0 and is clamped to 1. Stepping down starts at Min and is clamped back to
            // Min.
            if (!has)
                d = s.Kind == NyarKind.Dec2 && s.Min <= 1m && s.Max >= 1m
                    ? 1m                       // a multiplier steps from ×1, not its floor
                    : (dir > 0 ? s.Min - s.Step : s.Min);
            // Snapping is to whole multiples of Step counted from zero, not from Min, so a typed
            // value that sits between steps lands on the next multiple. With step 15, 40 goes up
            // to 45 (floor(40/15)·15 + 15) and down to 30 (ceil(40/15)·15 − 15). A value already
            // on a step, such as 45, moves a full step to 60 or 30.
            var next = dir > 0
                ? Math.Floor(d / s.Step) * s.Step + s.Step
                : Math.Ceiling(d / s.Step) * s.Step - s.Step;
            // The clamp runs after snapping, so a range end that isn't a multiple of Step can
            // still be reached. Chance steps 1 → 5 → 10, and at the top it is held to 100.
            next = Math.Max(s.Min, Math.Min(s.Max, next));
            return Fmt(s, next);
        }

        /// <summary>How a number is typed back into a box: no trailing ".0", dots not
        /// commas, and a positive signed value written with its "+".</summary>
        public static string Fmt(NyarSpec s, decimal d)
        {
            if (s.Kind == NyarKind.Int)
            {
                // An int is rounded, so a decimal from stepping is written whole. A positive
                // signed value gets "+", so 2 is written "+2" and 0 is written "0".
                var i = (int)decimal.Round(d);
                return s.Signed && i > 0
                    ? "+" + i.ToString(CultureInfo.InvariantCulture)
                    : i.ToString(CultureInfo.InvariantCulture);
            }
            // "0.0#" always keeps one decimal and at most two: 1 → "1.0", 1.25 → "1.25".
            return d.ToString("0.0#", CultureInfo.InvariantCulture);
        }

        /// <summary>A number said back in the way people read a time or a distance — the
        /// echo under a box. Empty when there's nothing worth saying (a small number,
        /// a word in the box).</summary>
        public static string Echo(NyarSpec s, string value)
        {
            if (s == null || !TryRead(s, value, out var d)) return "";
            // The cast drops any fraction; echoes are for whole-unit fields.
            var n = (long)d;
            if (s.Unit == "s" && n >= 60) return "= " + Human(n);
            // Minutes are turned into seconds for Human, so 1440 min reads "= 1 day".
            if (s.Unit == "min" && n >= 60) return "= " + Human(n * 60);
            if (s.Unit == "m" && n >= 1000)
                return "= " + (d / 1000m).ToString("0.##", CultureInfo.InvariantCulture) + " km";
            return "";
        }

        public static string Human(long secs)
        {
            if (secs < 60) return secs + " s";
            if (secs < 3600)
                return secs % 60 == 0 ? (secs / 60) + " min" : (secs / 60) + " min " + (secs % 60) + " s";
            if (secs < 86400)
                return secs % 3600 == 0 ? (secs / 3600) + " h" : (secs / 3600) + " h " + (secs % 3600 / 60) + " min";
            var days = secs / 86400;
            var rest = secs % 86400;
            // Past a day only whole hours are kept: 90000 s reads "1 day 1 h" and 86400 s reads "1
            // day".
            return (days == 1 ? "1 day" : days + " days")
                   + (rest >= 3600 ? " " + (rest / 3600) + " h" : "");
        }

        // ── names ────────────────────────────────────────────────────────

        public static bool IsUnitName(string s)
        {
            // The name must be longer than its prefix ("CHAR_" is five characters), so the bare
            // prefix is refused. Only ASCII letters, digits and underscore are allowed after it.
            if (string.IsNullOrEmpty(s) || s.Length <= 5 || s.Length > MaxNameLength
                || !s.StartsWith("CHAR_", StringComparison.Ordinal)) return false;
            foreach (var c in s)
                if (!(c is >= 'A' and <= 'Z' or >= 'a' and <= 'z'
                         or >= '0' and <= '9' or '_')) return false;
            return true;
        }

        public static bool IsFactionName(string s)
        {
            // The same rule as unit names, with the eight-character "Faction_" prefix.
            if (string.IsNullOrEmpty(s) || s.Length <= 8 || s.Length > MaxNameLength
                || !s.StartsWith("Faction_", StringComparison.Ordinal)) return false;
            foreach (var c in s)
                if (!(c is >= 'A' and <= 'Z' or >= 'a' and <= 'z'
                         or >= '0' and <= '9' or '_')) return false;
            return true;
        }

        // A pool's name: [a-z0-9-], 24 at most.
        public static bool IsPoolName(string s)
        {
            if (string.IsNullOrEmpty(s) || s.Length > MaxPoolName) return false;
            foreach (var c in s)
                if (!((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-')) return false;
            return true;
        }

        public static string NormalizePoolName(string s)
        {
            var sb = new StringBuilder();
            // Spaces and underscores become hyphens, capitals are lowered, and anything else
            // outside [a-z0-9-] is dropped. "My Pool_2!" becomes "my-pool-2". The result can be
            // empty, and it is cut to 24 characters.
            foreach (var raw in (s ?? "").Trim().ToLowerInvariant())
            {
                var c = raw == ' ' || raw == '_' ? '-' : raw;
                if (c is >= 'a' and <= 'z' or >= '0' and <= '9' or '-') sb.Append(c);
            }
            var name = sb.ToString();
            return name.Length > MaxPoolName ? name.Substring(0, MaxPoolName) : name;
        }

        // A wave index on the wire: 1-10.
        public static bool IsWave(int n) => n is >= 1 and <= MaxWave;

        // ── lists ────────────────────────────────────────────────────────

        private static bool Count(string s, int min, int max, out int n) =>
            int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n)
            && n >= min && n <= max;
        private static bool IsDigits(string s)
        {
            if (s.Length == 0) return false;
            foreach (var c in s) if (c is < '0' or > '9') return false;
            return true;
        }

        /// <summary>The value split into its comma entries — or the reason it won't
        /// split at all (an empty list, a space, a mark the parser reads as a list's
        /// own).</summary>
        public static string[] SplitList(string value, int maxParts, out string why)
        {
            why = null;
            var v = (value ?? "").Trim();
            if (v.Length == 0)
            {
                why = "The list is empty: add an entry first.";
                return null;
            }
            if (v.Length > MaxListChars)
            {
                why = $"The list is {v.Length} characters; the most is {MaxListChars}.";
                return null;
            }
            // A space, a quote or a bracket is refused: entries are separated by
            // commas only.
            foreach (var c in v)
                if (c <= ' ' || c > '~' || c is '"' or '\'' or '<' or '>' or '[' or ']' or '\\'
                    or '{' or '}')
                {
                    why = c == ' '
                        ? "Remove the spaces: entries are separated by commas only."
                        : $"'{c}' isn't allowed in a list.";
                    return null;
                }
            // The entry cap is checked on the raw split, before empty entries, so "a,,,,,,,,,,b"
            // reports too many entries rather than an empty one.
            var parts = v.Split(',');
            if (parts.Length > maxParts)
            {
                why = $"At most {maxParts} entries here ({parts.Length} now).";
                return null;
            }
            foreach (var p in parts)
                if (p.Length == 0)
                {
                    why = "There's an empty entry (two commas, or a comma at an end).";
                    return null;
                }
            return parts;
        }

        /// <summary>A monster/units value: units, bare or with an amount (1-500,
        /// default 1), or pool:<name>:<n>, 1-10 entries.</summary>
        public static string CheckUnitList(string value, bool waveList)
        {
            var parts = SplitList(value, MaxUnitEntries, out var why);
            if (parts == null) return why;
            var entries = new List<NyarEntry>();
            foreach (var part in parts)
            {
                if (part.StartsWith("pool:", StringComparison.Ordinal))
                {
                    // A pool entry must have exactly three parts, so "pool:aura" and
                    // "pool:aura:2:3" are both refused.
                    var pp = part.Split(':');
                    if (pp.Length != 3) return "'" + part + "' should look like pool:name:count.";
                    if (!IsPoolName(pp[1]))
                        return "'" + pp[1] + "' isn't a pool name (a-z, 0-9 and -, up to 24).";
                    if (!Count(pp[2], 1, MaxUnitCount, out var c))
                        return $"'{part}': the count must be 1-{MaxUnitCount}.";
                    entries.Add(new NyarEntry { Pool = pp[1], Count = c });
                    continue;
                }
                var at = part.IndexOf(':');
                var unit = at < 0 ? part : part.Substring(0, at);
                int count = 1;
                // A unit with no ":" counts as 1. "CHAR_X:" fails here because an empty count
                // doesn't parse.
                if (at >= 0 && !Count(part.Substring(at + 1), 1, MaxUnitCount, out count))
                    return $"'{part}': the count must be 1-{MaxUnitCount}.";
                if (!IsUnitName(unit))
                    return "'" + unit + "' isn't a unit name (CHAR_…).";
                entries.Add(new NyarEntry { Unit = unit, Count = count });
            }
            // Outside a wave list a repeated entry would stay two entries: the
            // author is asked to raise its count instead.
            if (!waveList)
            {
                // Duplicates are compared with the exact text, so a unit and a pool of the same
                // name never clash: pools are keyed as "pool:name".
                var seenUnits = new HashSet<string>(StringComparer.Ordinal);
                foreach (var e in entries)
                    if (!seenUnits.Add(e.IsPool ? "pool:" + e.Pool : e.Unit))
                        return (e.IsPool ? "Pool " + e.Pool : e.Unit)
                               + " is in the list twice: raise its count instead.";
            }
            // The 500-unit total binds only when a pool entry is present. "pool:a:300,CHAR_X:250"
            // (550) is refused, while eleven plain entries are refused by the entry cap instead.
            if (PastWaveSize(entries))
                return $"A list with a pool entry brings at most {MaxWaveUnits} units "
                       + $"({TotalUnits(entries)} now).";
            return null;
        }

        // A list with a pool entry stays inside one wave's unit total.
        public static bool PastWaveSize(IReadOnlyList<NyarEntry> entries)
        {
            var hasPool = false;
            foreach (var e in entries) if (e.IsPool) hasPool = true;
            return hasPool && TotalUnits(entries) > MaxWaveUnits;
        }
        public static int TotalUnits(IReadOnlyList<NyarEntry> entries)
        {
            var n = 0;
            foreach (var e in entries) n += e.Count;
            return n;
        }

        /// <summary>A bosses value: units with an amount (1-3), or pool:<name>:min-max
        /// (1-5) — up to three entries; "none" empties the slot.</summary>
        public static string CheckBossList(string value, bool waveList)
        {
            // "none" empties the slot.
            if ((value ?? "").Trim() == "none") return null;
            var parts = SplitList(value, MaxBossEntries, out var why);
            if (parts == null) return why;
            int most = 0;
            bool hasPool = false;
            foreach (var part in parts)
            {
                if (part.StartsWith("pool:", StringComparison.Ordinal))
                {
                    var pp = part.Split(':');
                    var b = pp.Length == 3 ? pp[2].Split('-') : Array.Empty<string>();
                    if (b.Length != 2 || !int.TryParse(b[0], NumberStyles.None,
                            CultureInfo.InvariantCulture, out var min)
                        || !int.TryParse(b[1], NumberStyles.None,
                            CultureInfo.InvariantCulture, out var max))
                        return "'" + part + "' should look like pool:name:min-max.";
                    if (!IsPoolName(pp[1]))
                        return "'" + pp[1] + "' isn't a pool name (a-z, 0-9 and -, up to 24).";
                    if (min < 1 || min > MaxRollBosses)
                        return $"'{part}': the fewest bosses must be 1-{MaxRollBosses}.";
                    if (max < min || max > MaxRollBosses)
                        return $"'{part}': the most bosses must be {min}-{MaxRollBosses}.";
                    // A pool counts at its max toward the total, so "pool:a:2-5,CHAR_X:1" makes 6
                    // and is refused.
                    most += max;
                    hasPool = true;
                    continue;
                }
                var at = part.IndexOf(':');
                var unit = at < 0 ? part : part.Substring(0, at);
                int count = 1;
                if (at >= 0 && !Count(part.Substring(at + 1), 1, MaxBossCount, out count))
                    return $"'{part}': a boss count must be 1-{MaxBossCount}.";
                if (!IsUnitName(unit))
                    return "'" + unit + "' isn't a unit name (CHAR_…).";
                most += count;
            }
            // The boss total binds only in a wave list or when a pool rolls bosses; otherwise
            // three entries of at most 3 each may reach 9.
            if ((hasPool || waveList) && most > MaxWaveBosses)
                return $"At most {MaxWaveBosses} bosses in all here ({most} now).";
            return null;
        }

        // The cap on a list's most bosses applies to a wave list, or to a list
        // that rolls bosses from a pool.
        public static bool BossTotalApplies(IReadOnlyList<NyarEntry> bosses, bool waveList)
        {
            // This mirrors the rule in CheckBossList for lists already split into rows, and
            // MostBosses mirrors its sum.
            if (waveList) return true;
            foreach (var e in bosses) if (e.IsPool) return true;
            return false;
        }
        public static int MostBosses(IReadOnlyList<NyarEntry> bosses)
        {
            var most = 0;
            foreach (var e in bosses) most += e.IsPool ? e.Max : e.Count;
            return most;
        }

        /// <summary>The pool's faction allow list: up to 5, each a faction name
        /// (Faction_…), none twice.</summary>
        public static string CheckFactions(string value)
        {
            var parts = SplitList(value, MaxFactions, out var why);
            if (parts == null) return why;
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var p in parts)
            {
                if (!IsFactionName(p))
                    return "'" + p + "' isn't a faction name (Faction_…).";
                // Duplicate factions are compared case-sensitively.
                if (!seen.Add(p)) return p + " is in the list twice.";
            }
            return null;
        }

        // ── the lists as rows ────────────────────────────────────────────
        // A value like "CHAR_Vampire_Vermin:3,pool:aura:2" is two sentences for
        // the right person; as rows with − and + it's a shopping list. These turn
        // a value into rows and back.

        /// <summary>A list value into its entries — or null, for what's already written
        /// that this window doesn't keep (a bad count, a blank between commas): opening
        /// a list to fill in one cell must not silently delete the three the author
        /// wrote before it.</summary>
        public static List<NyarEntry> ParseEntries(string value, bool bosses)
        {
            var rows = new List<NyarEntry>();
            var v = (value ?? "").Trim();
            // An empty value and "none" both open as no rows; BuildEntries then writes "", not
            // "none".
            if (v.Length == 0 || v == "none") return rows;   // "none" empties the slot
            foreach (var raw in v.Split(','))
            {
                // This is deliberately looser than the Check… methods: names and counts aren't
                // range-checked, so a value already out of range opens as rows and is flagged
                // later. Only a shape the rows can't hold returns null, and then the caller keeps
                // the text as it was.
                if (raw.Length == 0) return null;
                if (raw.StartsWith("pool:", StringComparison.Ordinal))
                {
                    var p = raw.Split(':');
                    if (p.Length != 3 || p[1].Length == 0) return null;
                    if (bosses)
                    {
                        var b = p[2].Split('-');
                        if (b.Length != 2 || !int.TryParse(b[0], NumberStyles.None,
                                CultureInfo.InvariantCulture, out var min)
                            || !int.TryParse(b[1], NumberStyles.None,
                                CultureInfo.InvariantCulture, out var max)) return null;
                        // A boss pool row keeps min and max and leaves Count at its default.
                        rows.Add(new NyarEntry { Pool = p[1], Min = min, Max = max });
                    }
                    else
                    {
                        if (!int.TryParse(p[2], NumberStyles.None,
                                CultureInfo.InvariantCulture, out var c)) return null;
                        rows.Add(new NyarEntry { Pool = p[1], Count = c });
                    }
                    continue;
                }
                var at = raw.IndexOf(':');
                var unit = at < 0 ? raw : raw.Substring(0, at);
                int count = 1;
                // A bare unit opens with count 1, and BuildEntries writes it back as "CHAR_X:1",
                // so a round trip adds the count.
                if (at >= 0 && !int.TryParse(raw.Substring(at + 1), NumberStyles.None,
                        CultureInfo.InvariantCulture, out count)) return null;
                if (unit.Length == 0) return null;
                rows.Add(new NyarEntry { Unit = unit, Count = count });
            }
            return rows;
        }

        public static string BuildEntries(IReadOnlyList<NyarEntry> rows, bool bosses)
        {
            var sb = new StringBuilder();
            foreach (var r in rows)
            {
                if (sb.Length > 0) sb.Append(',');
                if (r.IsPool)
                    sb.Append("pool:").Append(r.Pool)
                      .Append(':').Append(bosses ? $"{r.Min}-{r.Max}" : Inv(r.Count));
                else
                    sb.Append(r.Unit).Append(':').Append(Inv(r.Count));
            }
            return sb.ToString();
        }

        /// <summary>One more row, the way a list field is filled in: when merging,
        /// adding a unit already there raises its count instead of doubling the
        /// row.</summary>
        public static void AddUnit(List<NyarEntry> rows, string unit, int count,
            int maxCount, bool mergeRepeats)
        {
            // Merging caps at maxCount, so adding 3 to a row at 499 with cap 500 leaves 500, and
            // the extra is lost.
            if (mergeRepeats)
                foreach (var e in rows)
                    if (!e.IsPool && e.Unit == unit)
                    { e.Count = Math.Min(maxCount, e.Count + count); return; }
            rows.Add(new NyarEntry { Unit = unit, Count = count });
        }

        public static void AddPool(List<NyarEntry> rows, string pool, int count,
            int min, int max, bool bosses, bool mergeRepeats)
        {
            // A monster list merges a repeated pool into one row; a boss list keeps
            // each pool range as its own row.
            if (!bosses && mergeRepeats)
                foreach (var e in rows)
                    if (e.IsPool && e.Pool == pool)
                    { e.Count = Math.Min(MaxUnitCount, e.Count + count); return; }
            rows.Add(bosses
                ? new NyarEntry { Pool = pool, Min = min, Max = max }
                : new NyarEntry { Pool = pool, Count = count });
        }

        /// <summary>One command of a pool's members save: the first carries as many
        /// members as fit in one command, each further one adds a single member.</summary>
        internal sealed class PoolStep
        {
            public string Value;     // the list this step sends ("+member" for an addition)
            public string[] Covers;  // the members this step's own command makes current
        }
        public static List<PoolStep> PoolSaveSteps(IReadOnlyList<string> members,
            Func<string, string> commandFor)
        {
            var steps = new List<PoolStep>();
            if (members == null || members.Count == 0) return steps;
            // The first member is always in the first step, even if that command alone is over
            // MaxCommandBytes. An empty or null list gives no steps.
            var list = new List<string> { members[0] };
            int i = 1;
            for (; i < members.Count; i++)
            {
                var whole = string.Join(",", list) + "," + members[i];
                // The limit is on the whole command's UTF-8 bytes, not on the list's length, so
                // commandFor must return the exact text sent. The loop stops at the first member
                // that doesn't fit, and every later member is sent as its own "+member" step, even
                // one that would have fitted.
                if (Encoding.UTF8.GetByteCount(commandFor(whole)) > MaxCommandBytes) break;
                list.Add(members[i]);
            }
            steps.Add(new PoolStep { Value = string.Join(",", list), Covers = list.ToArray() });
            for (; i < members.Count; i++)
                steps.Add(new PoolStep { Value = "+" + members[i], Covers = new[] { members[i] } });
            return steps;
        }
        public static string CheckPoolMembers(IReadOnlyList<string> members)
        {
            if (members == null || members.Count == 0)
                return "Add at least one unit to the pool.";
            if (members.Count > MaxPoolMembers)
                return $"A pool holds at most {MaxPoolMembers} units ({members.Count} picked).";
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var m in members)
            {
                if (!IsUnitName(m)) return "'" + m + "' isn't a unit name (CHAR_…).";
                if (!seen.Add(m)) return m + " is in the pool twice.";
            }
            return null;
        }

        /// <summary>The pursuit value, checked against the pursuit field's own spec:
        /// 15–600 seconds, or none.</summary>
        public static string CheckPursuit(string value) =>
            CheckValue(Spec("action.pursuit", false), value);

        /// <summary>A wave's start rule as the changes it needs:
        /// - cleared: when-cleared on, no timer
        /// - after: the timer on, when-cleared off
        /// - immediately (anything else): the timer on, when-cleared on</summary>
        public static List<KeyValuePair<string, string>> StartRuleSets(int wave, string rule, int seconds)
        {
            var afterKey = $"action.waveList.{wave}.afterSeconds";
            var clearedKey = $"action.waveList.{wave}.whenCleared";
            // For "cleared" the seconds are ignored; afterSeconds is sent as "none".
            var inv = seconds.ToString(CultureInfo.InvariantCulture);
            var sets = new List<KeyValuePair<string, string>>();
            switch (rule)
            {
                case "cleared":
                    // Each rule sets the two keys in an order that keeps at least one start rule
                    // on between sends. Cleared turns when-cleared on before clearing the timer.
                    // After turns the timer on before turning when-cleared off.
                    sets.Add(new KeyValuePair<string, string>(clearedKey, "true"));
                    sets.Add(new KeyValuePair<string, string>(afterKey, "none"));
                    break;
                case "after":
                    sets.Add(new KeyValuePair<string, string>(afterKey, inv));
                    sets.Add(new KeyValuePair<string, string>(clearedKey, "false"));
                    break;
                // Any rule text other than "cleared" or "after" falls here, including null.
                default: // immediately
                    sets.Add(new KeyValuePair<string, string>(afterKey, inv));
                    sets.Add(new KeyValuePair<string, string>(clearedKey, "true"));
                    break;
            }
            return sets;
        }

        /// <summary>The changes in the order they are sent: name, duration and
        /// conditions first, then placement, other fields, pools, waves (by index),
        /// bosses and pursuit last. A level written with a value goes after its
        /// neighbours, and a spread's per-kill pair is ordered against the loaded
        /// max. Ties keep the order as offered.</summary>
        public static List<KeyValuePair<string, string>> OrderForSave(
            IEnumerable<KeyValuePair<string, string>> changes, Func<string, string> loaded = null)
        {
            var list = new List<KeyValuePair<string, string>>(changes);
            var keyed = new List<(int Priority, int Within, int Order, KeyValuePair<string, string> Set)>();
            var n = 0;
            foreach (var set in list)
            {
                var k = set.Key;
                int pri;
                var rest = 0;
                // Pool keys are tested first, so every action.pools.… key gets 3 before any later
                // prefix test can claim it.
                if (k.StartsWith("action.pools.", StringComparison.Ordinal)) pri = 3;
                else if (k == "name" || k == "durationSeconds" || k.StartsWith("conditions.", StringComparison.Ordinal)) pri = 0;
                else if (k == "location" || k == "action.behaviour" || k == "action.radius") pri = 1;
                else if (k == "action.destination" || k == "action.start") { pri = 1; rest = 1; }
                else if (k.StartsWith("action.waveList.", StringComparison.Ordinal))
                {
                    var wp = k.Split('.');
                    // A non-numeric or missing index leaves wi at 0, so such a key sorts before
                    // wave 1's keys.
                    int.TryParse(wp.Length > 2 ? wp[2] : "0",
                        NumberStyles.None, CultureInfo.InvariantCulture, out var wi);
                    pri = 4;
                    // Within waves, the wave index leads with ten slots each. The units list takes
                    // slot 0, deeper keys (units.M.…) take 1 and the wave's own other keys take 2.
                    // Wave 1's units sort as 10, its afterSeconds as 12, and wave 2's units as 20.
                    rest = wi * 10 + (wp.Length == 4 && wp[3] == "units" ? 0 // a renamed wave writes its units in the same breath
                        : wp.Length > 4 ? 1
                        : 2);
                }
                else if (k == "action.bosses") pri = 5;
                else if (k == "action.pursuit") pri = 6;
                else pri = 2;
                // A level or level shift with a value goes after the other keys
                // at its place.
                if (k.EndsWith(".level", StringComparison.Ordinal) || k.EndsWith(".levelDelta", StringComparison.Ordinal))
                    if (set.Value != "none") rest += 5;
                // A spread's per-kill pair: when the drafted min is above the loaded
                // max, the max goes first; otherwise the min does.
                var spread = SpreadBlockOf(k);
                if (spread != null
                    && (k.EndsWith(".perKillMin", StringComparison.Ordinal) || k.EndsWith(".perKillMax", StringComparison.Ordinal)))
                {
                    // The per-kill pair is ordered so the server never holds a min above its max
                    // between two sends. Normally min goes first (max gets +1). When the drafted
                    // min is above the loaded max, max goes first (min gets +1).
                    var minAboveMax = MinAboveLoadedMax(list, spread, loaded);
                    // This is true for perKillMax unless the min is above the loaded max, and true
                    // for perKillMin only when it is.
                    rest += k.EndsWith(".perKillMax", StringComparison.Ordinal) != minAboveMax ? 1 : 0;
                }
                keyed.Add((pri, rest, n++, set));
            }
            // Priority, then the rest within it, then the order as offered.
            keyed.Sort((x, y) => x.Priority != y.Priority ? x.Priority.CompareTo(y.Priority)
                : x.Within != y.Within ? x.Within.CompareTo(y.Within)
                : x.Order.CompareTo(y.Order));
            var ordered = new List<KeyValuePair<string, string>>();
            foreach (var e in keyed) ordered.Add(e.Set);
            return ordered;
        }

        // Whether the drafted perKillMin of a spread block is above the block's
        // loaded perKillMax.
        private static bool MinAboveLoadedMax(List<KeyValuePair<string, string>> changes,
            string block, Func<string, string> loaded)
        {
            // If the same min appears twice in the changes, the last one wins. With no loaded
            // lookup, or a value that isn't a plain number, this answers false and min goes first.
            string minVal = null;
            foreach (var set in changes) if (set.Key == block + "perKillMin") minVal = set.Value;
            if (minVal == null || loaded == null) return false;
            if (int.TryParse(minVal, NumberStyles.None, CultureInfo.InvariantCulture,
                    out var key) && int.TryParse(loaded(block + "perKillMax")
                        ?? "", NumberStyles.None, CultureInfo.InvariantCulture, out var max)) return key > max;
            return false;
        }

        /// <summary>The destination field's rule: "here", or "none" where the caller
        /// allows it.</summary>
        public static string CheckDestination(string value, bool allowNone)
        {
            // The comparison is exact: "Here" or a value with spaces is refused.
            if (value == "here" || (allowNone && value == "none")) return null;
            return allowNone ? "Press Destination here (or No destination)." : "Press Destination here.";
        }

        /// <summary>A spread's pool field: none, or a pool's name.</summary>
        public static string CheckSpreadPool(string value)
        {
            if (value == "none" || IsPoolName(value)) return null;
            return "'" + value + "' isn't a pool name (a-z, 0-9 and -, up to 24), or pick no pool.";
        }

        /// <summary>Only the fields the chosen mode uses — a horde has no range, and a
        /// value typed before picking the other mode wins nothing.</summary>
        public static List<string> FieldsFor(string[] all, bool spawnWaves, bool apocalypse,
            bool infestation, bool hordeMarch, bool empower)
        {
            var shown = new List<string>();
            foreach (var f in all)
            {
                bool on;
                // The tests run in order, so the more specific prefixes must stay above the broad
                // "action." test near the bottom. Otherwise stats, goals or origins would fall
                // through to the spawn-waves rule.
                if (f.StartsWith("action.stats.", StringComparison.Ordinal)
                    || f == "action.factions") on = empower;
                else if (f.StartsWith("action.goal", StringComparison.Ordinal)
                    || f.StartsWith("action.hordes.", StringComparison.Ordinal)
                    || f.StartsWith("action.roamers.", StringComparison.Ordinal)) on = apocalypse;
                else if (f.StartsWith("action.origins.", StringComparison.Ordinal)
                    || f == "action.hunters" || f == "action.driftRadius"
                    || f.StartsWith("action.spread.", StringComparison.Ordinal)) on = infestation;
                else if (f.StartsWith("action.start", StringComparison.Ordinal)
                    || IsSpreadKey(f, "action.growth.")
                    || f.StartsWith("action.infest.", StringComparison.Ordinal)) on = hordeMarch;

                else if (f.StartsWith("action.destination", StringComparison.Ordinal))
                    on = spawnWaves || hordeMarch;
                else if (f == "action.marchSpeed") on = spawnWaves || apocalypse || hordeMarch;
                else if (f == "action.bosses") on = spawnWaves || apocalypse || hordeMarch;
                // The scope is shown in every mode.
                else if (f == "action.scope") on = true;
                else if (f.StartsWith("action.", StringComparison.Ordinal)
                         || f == "location") on = spawnWaves;
                else on = true;
                // Empty modes show everything (a fresh editor).
                if (on || (!spawnWaves && !apocalypse && !infestation && !hordeMarch && !empower))
                    shown.Add(f);
            }
            return shown;
        }

        /// <summary>Whether a field is one of the spread fields under the given block
        /// (perKillMin, perKillMax, max, perMinute, pool).</summary>
        public static bool IsSpreadKey(string field, string block) =>
            field != null && field.StartsWith(block, StringComparison.Ordinal)
                          && field[block.Length..] is
            "perKillMin" or "perKillMax" or "max" or "perMinute" or "pool";

        private static string Inv(int n) => n.ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// Null and empty strings are returned as they are.
        /// </summary>
        private static string Cap(string s) =>
            string.IsNullOrEmpty(s) ? s : char.ToUpperInvariant(s[0]) + s.Substring(1);
}
