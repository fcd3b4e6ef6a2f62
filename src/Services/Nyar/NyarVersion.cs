using System;
using System.Globalization;

namespace Garrivo.Services.Nyar
{
    // A plugin version: MAJOR.MINOR.PATCH with an optional -rc.N suffix.
    // Anything else cannot be ordered against a release, so Parse refuses
    // it instead of guessing a rank.
    internal readonly struct NyarVersion
    {
        public readonly int Major, Minor, Patch;

        // 0 is a release; N is -rc.N.
        public readonly int Rc;
        public readonly bool Valid;

        NyarVersion(int a, int b, int c, int rc)
        {
            Major = a; Minor = b; Patch = c; Rc = rc;
            Valid = true;
        }

        // Only an unbroken MAJOR.MINOR.PATCH digit run is a version.
        public static NyarVersion Parse(string s)
        {
            string body = (s ?? "").Trim();
            int rc = 0;
            // The first dash splits. "1.2.3-rc.1-x" leaves "1-x" for the rc number, which fails.
            int dash = body.IndexOf('-');
            if (dash >= 0)
            {
                string pre = body.Substring(dash + 1);
                // -rc.N is the only suffix that ranks against releases.
                if (!pre.StartsWith("rc.", StringComparison.Ordinal)
                    || !Num(pre.Substring(3), out rc)
                    || rc < 1)
                    return default;
                body = body.Substring(0, dash);
            }

            string[] p = body.Split('.');
            int a, b, c;
            return p.Length == 3
                   && Num(p[0], out a) && Num(p[1], out b) && Num(p[2], out c)
                ? new NyarVersion(a, b, c, rc)
                : default;
        }

        // Only 0.13.0-rc.1 has this bug.
        public static bool HasAdminLocationBug(string plugin)
        {
            NyarVersion v = Parse(plugin);
            // This matches rc.1 only. The plain 0.13.0 release has Rc 0 and is excluded.
            return v.Valid && v.Major == 0 && v.Minor == 13 && v.Patch == 0
                && v.Rc >= 1 && v.Rc < 2;
        }

        static bool Num(string s, out int n)
        {
            // NumberStyles.None rejects signs and spaces, so "+1" and " 1" fail. Leading zeros
            // pass: "007" is 7. More than six digits are refused.
            return int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n)
                && s.Length > 0 && s.Length <= 6;
        }
    }
}
