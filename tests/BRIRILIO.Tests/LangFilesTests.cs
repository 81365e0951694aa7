/*
 * Checks that the zh-CN and en-US files under Langs in the test output folder parse, carry a
 * non-empty Name, and hold the same keys under Texts, none of them blank, plus one known zh-CN
 * value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace BRIRILIO.Tests;

public class LangFilesTests
{
    private static Dictionary<string, string> ReadTexts(string langCode)
    {
        var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Langs", langCode + ".json"));
        using var document = JsonDocument.Parse(json);
        Assert.False(string.IsNullOrEmpty(document.RootElement.GetProperty("Name").GetString()));
        return document.RootElement.GetProperty("Texts").EnumerateObject().ToDictionary(x => x.Name, x => x.Value.GetString());
    }

    [Fact]
    public void BothLanguages_ParseAndHoldTheSameKeys()
    {
        var zh = ReadTexts("zh-CN");
        var en = ReadTexts("en-US");

        // Both key lists are sorted first, so the order each file lists them in does not matter.
        Assert.Equal(zh.Keys.OrderBy(x => x), en.Keys.OrderBy(x => x));
        Assert.DoesNotContain(zh.Concat(en), x => string.IsNullOrWhiteSpace(x.Value));
        Assert.Equal("水彩光谱", zh["StartupEffectViewEffect1"]);
    }
}
