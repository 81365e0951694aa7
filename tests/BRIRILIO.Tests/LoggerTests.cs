/*
 * Runs Logger against a fresh random temp folder by pointing XDG_DATA_HOME at it in the
 * constructor, reads BRIRILIO.log from that folder, and in Dispose restores the variable and
 * deletes the folder.
 */
using BRIRILIO.Log;
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace BRIRILIO.Tests;

public class LoggerTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    /// <summary>
    /// Saved before the constructor changes it; it may be null, which Dispose then sets back.
    /// </summary>
    private readonly string _previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

    private string LogPath => Path.Combine(_folder, "BRIRILIO.log");

    public LoggerTests()
    {
        Directory.CreateDirectory(_folder);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previous);
        Directory.Delete(_folder, true);
    }

    [Fact]
    public void WriteThenRead_AppendsBlankLineAndTimedEntriesInOrder()
    {
        // Each call is expected to add an empty line and then the entry, so two calls give four
        // lines.
        Logger.LogWriteBuffer(new byte[] { 0x0A, 0xFF });
        Logger.LogReadBuffer(new byte[] { 0x01 });

        string[] lines = File.ReadAllLines(LogPath);
        Assert.Equal(4, lines.Length);
        Assert.Equal("", lines[0]);
        // Bytes are written as uppercase hex pairs joined by hyphens, so 0x0A, 0xFF gives 0A-FF.
        Assert.Matches(new Regex(@"^\[\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}\] Write 0A-FF$"), lines[1]);
        Assert.Equal("", lines[2]);
        Assert.Matches(new Regex(@"^\[\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}\] Read 01$"), lines[3]);
    }

    [Fact]
    public void LogOfFiveMegabytes_IsDeletedAndStartedAfresh()
    {
        File.WriteAllBytes(LogPath, new byte[5 * 1024 * 1024]);

        Logger.LogReadBuffer(new byte[] { 0xAB });

        string[] lines = File.ReadAllLines(LogPath);
        Assert.Equal(2, lines.Length);
        Assert.EndsWith("] Read AB", lines[1]);
    }
}
