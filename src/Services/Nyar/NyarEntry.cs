namespace Garrivo.Services.Nyar
{
    /// <summary>One unit or pool in a catalogue, with its count range.</summary>
    sealed class NyarEntry
    {
        public string Unit = "";
        /// <summary>
        /// A non-empty Pool makes this a pool entry, whatever Unit holds.
        /// </summary>
        public bool   IsPool => Pool.Length > 0;
        public string Pool = "";
        public int    Count = 1, Min = 1, Max = 1;

        /// <summary>
        /// A shallow copy is enough here because every field is a string or an int.
        /// </summary>
        public NyarEntry Clone() => (NyarEntry)MemberwiseClone();
    }
}
