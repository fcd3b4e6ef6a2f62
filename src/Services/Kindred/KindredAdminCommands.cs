/*
 * Holds the text of each admin console command as a string constant, with the arguments written as
 * brace-wrapped field names such as {player}, and records which fields of which commands are
 * quoted or may be left empty. Both the Quoted and the Blankable tables are keyed by a template's
 * full text rather than by its constant name, so callers pass the constant's value to IsQuoted or
 * IsBlankable along with a bare field name without braces. All() finds the same constants by
 * reflection, and Declarations() flattens the two tables into one list. Everything here is static
 * and set up when the type initializes, so nothing needs calling first.
 */
namespace Garrivo.Services.Kindred;

// The admin console command templates, named once.  Constants, not enums, so All() can list them by reflection.
// IsQuoted / IsBlankable tell which fields of a template travel quoted or may be left empty; they read off the
// Quoted and Blankable tables below.
public static class KindredAdminCommands
{
    /// <summary>
    /// A template without braces, like this one, takes no arguments, and its whole text is the
    /// command. The position of each {field} gives the order in which its value appears after the
    /// command word.
    /// </summary>
    public const string ReviveTarget = ".revivetarget";
    public const string Revive = ".revive {player}";
    public const string KillPlayer = ".killplayer {player}";
    public const string StayDown = ".staydown {player}";
    /// <summary>
    /// The amount comes before the player here, while most player-targeting templates put {player}
    /// last, so code that fills fields should go by name and not by position.
    /// </summary>
    public const string PlayerHeartCount = ".playerheartcount {amount} {player}";
    public const string Teleport = ".teleport {x} {y} {z} {player}";
    public const string RevealMap = ".revealmap {player}";
    public const string Unlock = ".unlock {player}";
    public const string God = ".god {player}";
    public const string Mortal = ".mortal {player}";
    public const string ResetCooldown = ".resetcooldown {player}";
    public const string ListBuffs = ".listbuffs {player}";
    public const string Spectate = ".spectate {player} {returnToStart}";
    /// <summary>
    /// RenameSelf and RenamePlayer share the ".rename" word and differ only in whether a {player}
    /// field comes before {newName}. Each is a separate key, so either one can have its own table
    /// entries.
    /// </summary>
    public const string RenameSelf = ".rename {newName}";
    public const string RenamePlayer = ".rename {player} {newName}";
    public const string UnbindPlayer = ".unbindplayer {player}";
    public const string SwapPlayers = ".swapplayers {player1} {player2}";
    public const string Fly = ".fly {player}";
    public const string FlyUp = ".flyup {player}";
    public const string FlyDown = ".flydown {player}";
    public const string FlyLevel = ".flylevel {floor} {player}";
    public const string FlyHeight = ".flyheight {height}";
    public const string FlyObstacleHeight = ".flyobstacleheight {height}";
    public const string Buff = ".buff {buff} {player} {duration} {immortal}";
    public const string Debuff = ".debuff {buff} {player}";
    public const string Give = ".give {item} {quantity}";
    public const string BloodPotion = ".bloodpotion {type} {quality} {quantity}";
    public const string BloodPotionMix = ".bloodpotionmix {primaryType} {primaryQuality} {secondaryType} {secondaryQuality} {secondaryTrait} {quantity}";
    /// <summary>
    /// Commands in the ".bst" group carry their subcommand as fixed text after the shared word.
    /// Each subcommand is therefore a separate template and a separate table key.
    /// </summary>
    public const string BstPlayers = ".bst players";
    public const string BstAttackSpeed = ".bst attackspeed {speed} {player}";
    public const string BstRemoveAttackSpeed = ".bst removeattackspeed {player}";
    public const string BstDamage = ".bst damage {damage} {player}";
    public const string BstRemoveDamage = ".bst removedamage {player}";
    public const string BstHealth = ".bst health {health} {player}";
    public const string BstRemoveHealth = ".bst removehealth {player}";
    public const string BstSpeed = ".bst speed {speed} {player}";
    public const string BstRemoveSpeed = ".bst removespeed {player}";
    public const string BstYield = ".bst yield {yield} {player}";
    public const string BstRemoveYield = ".bst removeyield {player}";
    public const string BstBatVision = ".bst batvision {player}";
    public const string BstFly = ".bst fly {player}";
    public const string BstNoAggro = ".bst noaggro {player}";
    public const string BstNoBloodDrain = ".bst noblooddrain {player}";
    public const string BstNoCooldown = ".bst nocooldown {player}";
    public const string BstNoDurability = ".bst nodurability {player}";
    public const string BstImmaterial = ".bst immaterial {player}";
    public const string BstInvincible = ".bst invincible {player}";
    public const string BstShrouded = ".bst shrouded {player}";
    public const string BstSunInvulnerable = ".bst suninvulnerable {player}";
    public const string BstState = ".bst state {player}";
    public const string GearRepair = ".gear repair {player}";
    public const string GearBreak = ".gear break {player}";
    public const string GearSoulshardDurability = ".gear soulsharddurability {durability} {player}";
    public const string ClanAdd = ".clan add {playerToAdd} {clanName}";
    public const string ClanKick = ".clan kick {playerToRemove}";
    public const string ClanChangeRole = ".clan changerole {player} {newRole}";
    public const string PlayerInfo = ".playerinfo {player}";
    public const string IdCheck = ".idcheck {steamid}";
    /// <summary>
    /// The command text keeps its mixed case ("assignsteamID"). Table lookups compare template text
    /// exactly, so a lowercased copy of this string would not match the constant.
    /// </summary>
    public const string AssignSteamId = ".assignsteamID {player} {steamid}";
    public const string PrisonerGruelSettings = ".prisoner gruelsettings";
    /// <summary>
    /// PrisonerFeedSettings has an entry in the Quoted table for {feed}, as do PrisonerFeed and
    /// PrisonerFeedDefault.
    /// </summary>
    public const string PrisonerFeedSettings = ".prisoner feedsettings {feed}";
    public const string RevealMapAll = ".revealmapforallplayers";
    public const string CleanContainerlessShards = ".cleancontainerlessshards";
    public const string EveryoneDaywalker = ".everyonedaywalker";
    public const string GlobalBatVision = ".globalbatvision";
    public const string SetTime = ".settime {day} {hour}";
    public const string ForceRespawn = ".forcerespawn {range}";
    public const string AnnounceList = ".announce list";
    /// <summary>
    /// Only name, message and time are listed as quoted for this template, so {oneTime} is not
    /// treated as quoted. AnnounceChange has the same field list.
    /// </summary>
    public const string AnnounceAdd = ".announce add {name} {message} {time} {oneTime}";
    public const string AnnounceChange = ".announce change {name} {message} {time} {oneTime}";
    public const string AnnounceRemove = ".announce remove {name}";
    public const string DropClearAll = ".dropitems clearall";
    public const string DropClearAllShards = ".dropitems clearallshards";
    public const string DropRemoveLifetime = ".dropitems removelifetime";
    public const string DropLifetime = ".dropitems lifetime {seconds}";
    public const string DropLifetimeWhenDisabled = ".dropitems lifetimewhendisabled {seconds}";
    public const string DropShardLifetime = ".dropitems shardlifetime {seconds}";
    public const string DropClear = ".dropitems clear {radius}";
    public const string DropClearShards = ".dropitems clearshards {radius}";
    public const string RegionListPlayers = ".region listplayers";
    public const string RegionLock = ".region lock {region}";
    public const string RegionUnlock = ".region unlock {region}";
    public const string RegionGate = ".region gate {region} {level}";
    public const string RegionUngate = ".region ungate {region}";
    public const string RegionAllow = ".region allow {player}";
    public const string RegionBan = ".region ban {player} {region}";
    public const string RegionUnban = ".region unban {player} {region}";
    public const string RegionListBans = ".region listbans {region}";
    public const string RegionRemove = ".region remove {player}";
    public const string BossLock = ".boss lock {boss}";
    public const string BossUnlock = ".boss unlock {boss}";
    public const string BossLockPrimal = ".boss lockprimal {primalBoss}";
    public const string BossUnlockPrimal = ".boss unlockprimal {primalBoss}";
    public const string GearHeadgear = ".gear headgear";
    public const string GearSoulshardFlight = ".gear soulshardflight";
    public const string GearSoulshardDropMgmt = ".gear togglesoulsharddropmanagement";
    public const string GearDestroyAllShards = ".gear destroyallshards";
    public const string GearSoulshardLimit = ".gear soulshardlimit {limit} {shardType}";
    public const string GearSoulshardDurabilityTime = ".gear soulsharddurabilitytime {seconds}";
    /// <summary>
    /// ClanRename is the only template in both tables: all three of its fields are quoted, and
    /// {leaderName} alone may be left empty.
    /// </summary>
    public const string ClanRename = ".clan rename {oldClanName} {newClanName} {leaderName}";
    public const string PrisonerGruel = ".prisoner gruel {chance} {min} {max}";
    public const string PrisonerGruelTransform = ".prisoner grueltransform {prefab}";
    /// <summary>
    /// Of these seven fields, only {feed} is listed as quoted. The six min/max fields appear in
    /// neither table.
    /// </summary>
    public const string PrisonerFeed = ".prisoner feed {feed} {healthChangeMin} {healthChangeMax} {miseryChangeMin} {miseryChangeMax} {bloodQualityChangeMin} {bloodQualityChangeMax}";
    public const string PrisonerFeedDefault = ".prisoner feeddefault {feed}";
    public const string ReloadStaff = ".reloadstaff";
    public const string ReloadAdmin = ".reloadadmin";
    public const string AutoAdminAuth = ".autoadminauth";
    public const string SetStaff = ".setstaff {player} {rank}";
    public const string RemoveStaff = ".removestaff {player}";
    public const string ToggleAdmin = ".toggleadmin {player}";
    public const string WhereAmI = ".whereami";
    public const string TeleportHorse = ".teleporthorse {radius}";
    public const string BossList = ".boss list";
    public const string SearchItem = ".search item {search} {page}";
    public const string SearchNpc = ".search npc {search} {page}";
    public const string SpawnNpc = ".spawnnpc {character} {count} {level}";
    public const string CustomSpawn = ".customspawn {unit} {type} {quality} {consumable} {duration} {level}";
    /// <summary>
    /// CustomSpawnAt takes the same fields as CustomSpawn, with {x} {y} {z} placed after {unit},
    /// which makes nine fields in total.
    /// </summary>
    public const string CustomSpawnAt = ".customspawnat {unit} {x} {y} {z} {type} {quality} {consumable} {duration} {level}";
    public const string DespawnNpc = ".despawnnpc {character} {radius}";
    public const string SpawnHorse = ".spawnhorse {speed} {acceleration} {rotation} {num}";
    public const string SpawnBan = ".spawnban {character} {reason}";
    public const string BossModify = ".boss modify {boss} {level}";
    public const string BossModifyPrimal = ".boss modifyprimal {boss} {level}";
    public const string BossTeleportTo = ".boss teleportto {boss} {whichOne}";
    public const string RelocateReset = ".relocatereset";
    public const string IncomingDecay = ".incomingdecay";
    public const string FreezeHeart = ".freezeheart";
    public const string ThawHeart = ".thawheart";
    public const string Claim = ".claim {player}";
    public const string PlotsOwned = ".plotsowned {page}";
    public const string FrozenHearts = ".frozenhearts {page}";
    public const string ClanPlotsOwned = ".clanplotsowned {page}";
    public const string TeleportToPlot = ".teleporttoplot {territoryIndex}";
    public const string PlotInfo = ".plotinfo {territoryIndex}";
    public const string ServantConvert = ".servant convert";
    public const string ServantPerfect = ".servant perfect";
    public const string ServantHeal = ".servant heal";
    public const string ServantRevive = ".servant revive";
    public const string ServantCompleteMission = ".servant completemission";
    public const string ServantChange = ".servant change {character}";
    public const string ServantAdd = ".servant add {character}";
    public const string GearRepairAll = ".gear repairall {range}";
    public const string GearBreakAll = ".gear breakall {range}";
    public const string LongestOfflineCastles = ".longestofflinecastles";
    public const string ClanCastles = ".clan castles {clanName}";
    public const string BloodboundAdd = ".bloodbound add {descriptor}";
    public const string BloodboundRemove = ".bloodbound remove {descriptor}";

    // Per template, the fields that travel quoted (Quoted) and the fields that may be left empty (Blankable).
    private static readonly Dictionary<string, string[]> Quoted = new()
    {
        [AnnounceAdd] = new[] { "name", "message", "time" },
        [AnnounceChange] = new[] { "name", "message", "time" },
        [AnnounceRemove] = new[] { "name" },
        [ClanAdd] = new[] { "clanName" },
        [ClanCastles] = new[] { "clanName" },
        [ClanRename] = new[] { "oldClanName", "newClanName", "leaderName" },
        [SetStaff] = new[] { "rank" },
        [SpawnBan] = new[] { "reason" },
        [SearchItem] = new[] { "search" },
        [SearchNpc] = new[] { "search" },
        [BossLock] = new[] { "boss" },
        [BossUnlock] = new[] { "boss" },
        [BossLockPrimal] = new[] { "primalBoss" },
        [BossUnlockPrimal] = new[] { "primalBoss" },
        [BossModify] = new[] { "boss" },
        [BossModifyPrimal] = new[] { "boss" },
        [BossTeleportTo] = new[] { "boss" },
        [PrisonerFeed] = new[] { "feed" },
        [PrisonerFeedDefault] = new[] { "feed" },
        [PrisonerFeedSettings] = new[] { "feed" },
    };

    /// <summary>
    /// Like Quoted, this table is keyed by template text, so two constants with identical text
    /// would share one entry. The collection initializer uses the indexer, so a repeated key would
    /// overwrite the earlier entry instead of throwing.
    /// </summary>
    private static readonly Dictionary<string, string[]> Blankable = new()
    {
        [ClanRename] = new[] { "leaderName" },
    };

    /// <summary>
    /// Returns false for a null template, for a template with no Quoted entry, and for a field that
    /// is not listed. The field must match the listed name exactly, without braces and with the
    /// same case. For example, IsQuoted(AnnounceAdd, "message") is true, IsQuoted(AnnounceAdd,
    /// "oneTime") is false, and IsQuoted(Revive, "player") is false because Revive has no entry.
    /// The method does not check whether the field actually occurs in the template.
    /// </summary>
    public static bool IsQuoted(string? template, string field) =>
        template is not null && Quoted.TryGetValue(template, out var fields) && Array.IndexOf(fields, field) >= 0;

    /// <summary>
    /// Works the same way against the Blankable table. IsBlankable(ClanRename, "leaderName") is
    /// true, while IsBlankable(ClanRename, "newClanName") and every call with any other template
    /// return false.
    /// </summary>
    public static bool IsBlankable(string? template, string field) =>
        template is not null && Blankable.TryGetValue(template, out var fields) && Array.IndexOf(fields, field) >= 0;

    /// <summary>
    /// Reflects over the public static fields and keeps only those that are literal string
    /// constants, so the private readonly dictionaries are left out. Each constant becomes a pair
    /// such as ("Revive", ".revive {player}"), with the value read through GetRawConstantValue.
    /// GetFields does not promise declaration order, so callers should not depend on the order of
    /// the pairs.
    /// </summary>
    public static IEnumerable<(string Name, string Value)> All() =>
        typeof(KindredAdminCommands)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(f => f.IsLiteral && f.FieldType == typeof(string))
            .Select(f => (f.Name, (string)f.GetRawConstantValue()!));

    // One (kind, template, field) triple per quoted or blankable field, quoted ones first, in table order.
    public static IEnumerable<(string Kind, string Template, string Field)> Declarations() =>
        Quoted.SelectMany(kv => kv.Value.Select(f => ("quoted", kv.Key, f)))
        .Concat(Blankable.SelectMany(kv => kv.Value.Select(f => ("blankable", kv.Key, f))));
}
