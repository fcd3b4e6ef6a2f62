namespace Garrivo.UI.ModContent;

/// <summary>What the player last chose for a rail group; None until they choose.</summary>
internal enum RailIntent { None, Open, Closed }
