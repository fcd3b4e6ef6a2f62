/*
 * Two immutable records carry definition and zone settings; zone coordinates and radius are held
 * as strings, not numbers.
 */
using System;

namespace Garrivo.Services.Nyar
{
    internal sealed record NyarDef(
        string Id,
        string Name,
        bool Enabled,
        string Trigger,
        string Action,
        int Duration,
        string State,
        string Reason,
        string Region = "")
    {
        /// <summary>
        /// Recomputed through NyarState.SplitList on every read; nothing is cached.
        /// </summary>
        public string[] Regions => NyarState.SplitList(Region);
    }

    internal sealed record NyarZone(
        string Name,
        string X,
        string Z,
        string Radius,
        int Threshold,
        int Cooldown,
        string State);
}
