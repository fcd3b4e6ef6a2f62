namespace Garrivo.Services.Uriel;

/// <summary>A server switch of Uriel's, master first.</summary>
public enum UrielFeature { Master, Stairs, Objects, Events, Doors, Chests, Cells, Costs }

/// <summary>A switch as the server reported it; Unknown until it has.</summary>
public enum UrielSwitch { Unknown, On, Off }

/// <summary>The panel's destructive actions; UrielControlFlow keeps one slot for each.</summary>
public enum UrielAction { StopEvents, PurgeUnits, PurgeObjects, KillSwitch }

/// <summary>What a reply to an armed action says.</summary>
public enum UrielReplyKind { Arm, Done, NotArmed, Failure, Note, NotReady }

/// <summary>Where an action stands. ArmSent..ConfirmSent is the in-flight range AnyActive reads, so those two stand together.</summary>
public enum UrielStep { Idle, Armed, ConfirmPending, ArmSent, ConfirmSent, Done, Partial, Expired, NoReply, Refused }
