using System;

namespace Garrivo.Services.Nyar
{
    /// <summary>One eligibility constraint, with the range it permits and the form it wants.</summary>
    sealed class NyarSpec
    {
        public string       Field;
        public string       Label;
        public NyarKind     Kind;
        /// <summary>The unit the value is shown with.</summary>
        public string       Unit = "";
        public decimal      Min, Max, Step = 1;
        public decimal[]    Presets = Array.Empty<decimal>();
        public bool         NoneAllowed;
        public string       NoneLabel = "none";
        public bool         Signed;
        public int          MaxLength;

        /// <summary>How the range is written to the author, carrying the unit once: "30s-10m", "10-200 HP", "-20% to +50%".</summary>
        public string RangeText
        {
            get
            {
                // Text fields always start at 1 character; Min and Max are ignored for them.
                if (Kind == NyarKind.Text) return $"1-{MaxLength} characters";
                // Signed ranges use " to " because a hyphen next to a minus sign would read
                // ambiguously.
                return Signed
                    ? NyarFieldRules.Fmt(this, Min) + " to " + NyarFieldRules.Fmt(this, Max) + UnitSuffix
                    : NyarFieldRules.Fmt(this, Min) + "-" + NyarFieldRules.Fmt(this, Max) + UnitSuffix;
            }
        }

        /// <summary>
        /// The multiplication sign gets a space before it like any other unit, as in "1-3 ×".
        /// </summary>
        string UnitSuffix => Unit.Length == 0 ? "" : (Unit == "×" ? " ×" : " " + Unit);
    }
}
