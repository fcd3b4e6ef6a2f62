/*
 * Checks every built-in guide: the expected ids exist, sections follow the schema for their kind,
 * and every text passes the lint. RichText and PlainText gather each guide's strings with a label
 * saying where each came from, split by whether the text may hold markup (checked by Lint) or must
 * stay plain (checked by LintPlain). The label and the lint message go into the failure text so a
 * failing string can be found.
 */
using Garrivo.Services.Guides;
using Xunit;

namespace Garrivo.Tests.Guides;

public class GuideTests
{
    /// <summary>
    /// Block types not listed here, such as link rows, yield nothing from this method.
    /// </summary>
    static IEnumerable<(string Where, string Text)> RichText(Guide g)
    {
        foreach (var block in Garrivo.Services.Guides.Guides.AllBlocks(g))
            switch (block)
            {
                case GPara p: yield return ("para", p.Text); break;
                case GBullets b: foreach (var i in b.Items) yield return ("bullet", i); break;
                case GSteps s: foreach (var i in s.Items) yield return ("step", i); break;
                case GCallout c: yield return ("callout", c.Text); break;
                case GCommands c: foreach (var r in c.Rows) yield return ("command " + r.Key, r.Desc); break;
                case GSettings s: foreach (var r in s.Rows) yield return ("setting " + r.Key, r.Meaning); break;
                case GTabMap t: foreach (var r in t.Rows) yield return ("tab " + r.Tab, r.Does); break;
            }
    }

    /// <summary>
    /// Titles, the purpose, command syntax and link labels must stay free of markup, so they are
    /// checked with LintPlain instead.
    /// </summary>
    static IEnumerable<(string Where, string Text)> PlainText(Guide g)
    {
        yield return ("title", g.Title);
        yield return ("purpose", g.Purpose);
        foreach (var s in g.Sections) yield return ("section title", s.Title);
        foreach (var block in Garrivo.Services.Guides.Guides.AllBlocks(g))
            switch (block)
            {
                case GCommands c: foreach (var r in c.Rows) yield return ("syntax", r.Syntax); break;
                case GLinks l: foreach (var r in l.Rows) yield return ("link", r.Label); break;
            }
    }

    [Fact]
    public void EveryGuideBuildsFollowsItsSchemaAndPassesTheLint()
    {
        var all = Garrivo.Services.Guides.Guides.All;
        // All eight ids must exist; further guides may be added without breaking this.
        Assert.Superset(new HashSet<string> { "quickstart", "bloodcraft", "beelzebub", "uriel", "faust", "nyarlathotep", "kindred", "vrisingbasics" }.ToHashSet(),
            all.Select(g => g.Id).ToHashSet());
        foreach (var g in all)
        {
            string[] keys = GuideSchema.For(g.Kind);
            // A null schema means the kind has no fixed section list; otherwise the keys must
            // match in order, and the id prefix names the guide in a failure.
            if (keys != null) Assert.Equal(g.Id + ":" + string.Join(",", keys), g.Id + ":" + string.Join(",", g.Sections.Select(s => s.Key)));
            Assert.NotEmpty(Garrivo.Services.Guides.Guides.AllBlocks(g));
            // Lint returns null for clean text and a message otherwise, which is put into the
            // failure.
            foreach (var (where, text) in RichText(g)) Assert.True(GuideText.Lint(text) == null, $"{g.Id} {where}: {GuideText.Lint(text)} in {text}");
            // An empty noparse pair is rejected even where the lint passes.
            Assert.DoesNotContain(RichText(g), t => t.Text != null && t.Text.Contains("<noparse></noparse>"));
            foreach (var (where, text) in PlainText(g)) Assert.True(GuideText.LintPlain(text) == null, $"{g.Id} {where}: {GuideText.LintPlain(text)} in {text}");
        }
        Assert.Same(all.First(g => g.Id == "uriel"), Garrivo.Services.Guides.Guides.Get("uriel"));
        // Get returns the same instance as All and matches ids by exact case.
        Assert.Null(Garrivo.Services.Guides.Guides.Get("Uriel"));
    }
}
