namespace Garrivo.Services.Bloodcraft;

/// <summary>The Bloodcraft system a reset step belongs to.</summary>
internal enum BcSystem { Prestige, Weapons, Legacies, Professions, Level, Quests, Familiar }

/// <summary>Where one step stands; a built step is Pending.</summary>
internal enum BcStepState { Pending, Sent, Ok, AssumedEmpty, SystemOff, Failed, Unknown, NotMet }

internal enum BcRunState { Running, WaitingReply, Paused, Finished, Stopped }

/// <summary>Why a run is paused; None while it is not.</summary>
internal enum BcPause { None, NoReply, Denied, PlayerNotFound }
