namespace Garrivo.Services.Nyar;

/// <summary>One command of a batch, and the card field whose ok acknowledges it.</summary>
internal sealed class NyarBatchStep
{
    public string Command;
    public string Field;
    public string Value;
    /// <summary>How the step is named in the batch's progress and summary.</summary>
    public string Label;
    /// <summary>What this step's own command makes current: the form row, or the pool's members.</summary>
    public string[] Covers;
}

/// <summary>Builds the batches NyarBatchRunner saves; each command is the text NyarClient sends, so it matches the one in flight.</summary>
internal static class NyarBatchFactory
{
    /// <summary>An edited form's changes: one step a card field, in save order.</summary>
    public static NyarBatch FromForm(string id, string title, NyarForm form)
    {
        bool apocalypse = NyarForm.IsApocalypseFamily(form.Load.Kind);
        var rowOf = new Dictionary<string, string>(StringComparer.Ordinal);
        var sets = new List<KeyValuePair<string, string>>();
        foreach (var change in form.Changes())
            foreach (var set in NyarForm.SetsFor(change.Key, change.Value))
            {
                sets.Add(set);
                rowOf[set.Key] = change.Key;
            }
        var steps = NyarFieldRules.OrderForSave(sets, form.Loaded).Select(set => new NyarBatchStep
        {
            Command = NyarClient.EventSetCommand(id, set.Key, set.Value),
            Field = set.Key,
            Value = set.Value,
            Label = NyarFieldRules.Spec(set.Key, apocalypse)?.Label ?? set.Key,
            Covers = new[] { rowOf[set.Key] },
        }).ToList();
        return new NyarBatch(id, title, false, steps);
    }

    /// <summary>A pool's members, saved on action.pools.&lt;name&gt;: as many as one command holds, then one each.</summary>
    public static NyarBatch FromPool(string id, string pool, IReadOnlyList<string> members)
    {
        string field = "action.pools." + pool;
        var steps = NyarFieldRules.PoolSaveSteps(members, list => NyarClient.EventSetCommand(id, field, list)).Select(step => new NyarBatchStep
        {
            Command = NyarClient.EventSetCommand(id, field, step.Value),
            Field = field,
            Value = step.Value,
            Label = string.Join(", ", step.Covers),
            Covers = step.Covers,
        }).ToList();
        return new NyarBatch(id, pool, true, steps);
    }
}
