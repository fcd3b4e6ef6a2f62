namespace Garrivo.Services.Nyar;

/// <summary>What an event card's action is, as NyarForm reads it; Unset before any load.</summary>
internal enum NyarEventKind { Unset, Other, Units, WaveList, Apocalypse, Infestation, HordeMarch, Empower }

/// <summary>The form a field's value takes.</summary>
internal enum NyarKind { Int, Dec2, Text }

/// <summary>Where a batch stands; a new batch is Working.</summary>
internal enum NyarBatchState { Working, Done, Stopped, Unknown, Cancelled }
