/*
 * Drives the host core through the same Module1 calls a native caller makes, and checks their
 * return codes, the results read back and the last error text. Each test gets its own core from
 * the instance field, and Dispose releases it. Strings go in as UTF-8 buffers through Call, which
 * lives only as long as one call. Callbacks are static methods passed as function pointers, so any
 * state they share sits in a static field.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Rx.PowerShell;
using Xunit;

// Drives the host core as its native caller does: a core made with bl, C strings in, results read back.
public unsafe class HostCoreTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test works on its own core, and Dispose
    /// frees it afterwards.
    /// </summary>
    readonly CPSHostCore* s = Module1.bl((CPSHostCore*)NativeMemory.Alloc((nuint)sizeof(CPSHostCore)));
    static string itemsSeen;

    public void Dispose()
    {
        // The block is freed only after bm, which is handed a pointer into it.
        Module1.bm(s);
        NativeMemory.Free(s);
    }

    /// <summary>
    /// Makes a NUL-terminated UTF-8 copy of text for one call and frees it in finally, even if the
    /// call throws, so a pointer kept past the call would dangle.
    /// </summary>
    static int Call(delegate*<CPSHostCore*, sbyte*, int> function, CPSHostCore* s, string text)
    {
        IntPtr utf8 = Marshal.StringToCoTaskMemUTF8(text);
        try { return function(s, (sbyte*)utf8); }
        finally { Marshal.FreeCoTaskMem(utf8); }
    }

    int Run(string command) => Call(&Module1.ch, s, command);
    string LastError() => new string(Module1.cm(s));
    /// <summary>
    /// Casts the entry at index in the list that dh returns for mh; an index past the list's end
    /// throws.
    /// </summary>
    CPSObject Item(int index) => (CPSObject)Module1.dh(&s->mh)[index];

    /// <summary>
    /// Static because a function pointer cannot capture state; each call appends the current count
    /// as text, so items 1, 2 and 3 give "123".
    /// </summary>
    static void CountItem(CPSHostCore* s) => itemsSeen += Module1.bv(s);
    /// <summary>
    /// Calls cj from inside the callback once two items have arrived.
    /// </summary>
    static void InterruptAfterTwo(CPSHostCore* s)
    {
        if (Module1.bv(s) == 2)
            Module1.cj(s);
    }

    [Fact]
    public void RunsACommandIntoResults()
    {
        // Three statements but only two items are expected, so the $null output is expected not to
        // become an item.
        Assert.Equal(0, Run("'text'; $null; [pscustomobject]@{n=1; z=$null}"));
        Assert.Equal(2, Module1.bv(s));
        Assert.Equal("System.String", Item(0).GetBaseType());
        Assert.Equal("text", Item(0).GetValue());
        Assert.Empty(Item(0).GetProperties());
        CPSProperty n = Item(1).GetProperty("n"), z = Item(1).GetProperty("z");
        Assert.Equal(("System.Int32", "1", false), (n.GetDataType(), n.GetValue(), n.GetIsNull()));
        // z holds $null, so it is expected to report System.Object, a null value and the null
        // flag.
        Assert.Equal(("System.Object", null, true), (z.GetDataType(), z.GetValue(), z.GetIsNull()));
    }

    [Fact]
    public void TerminatingAndParseErrorsReturn1503WithTheirText()
    {
        // A thrown error and an incomplete parse both give 1503; the last run of "2" shows the
        // core still works after them.
        Assert.Equal(1503, Run("throw 'stopped here'"));
        Assert.Equal("System.Management.Automation.RuntimeException : stopped here", LastError());
        Assert.Equal(1503, Run("1 +"));
        Assert.StartsWith("System.Management.Automation.IncompleteParseException : ", LastError());
        Assert.Equal(0, Run("2"));
    }

    [Fact]
    public void RunsAScriptFile()
    {
        // The name holds a space and a single quote, so the path must reach the script unaltered
        // for the run to return 0.
        string path = Path.Combine(Path.GetTempPath(), $"core-{Guid.NewGuid():N} it's.ps1");
        File.WriteAllText(path, "param() 'from script'");
        try
        {
            Assert.Equal(0, Call(&Module1.ci, s, path));
            Assert.Equal("from script", Item(0).GetValue());
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void MissingScriptReturns1504WithItsFullPath()
    {
        Assert.Equal(1504, Call(&Module1.ci, s, "no-such-script.ps1"));
        // The relative name is expected back in the message as a full path, resolved against the
        // current directory.
        Assert.Equal($"Script file {Path.GetFullPath("no-such-script.ps1")} does not exist.", LastError());
    }

    [Fact]
    public void BrowsesResults()
    {
        Assert.Equal(0, Run("[pscustomobject]@{a=1}; [pscustomobject]@{a=$null; b=2}"));
        Assert.Equal(0, Module1.bt(s, 1));
        // Index 2 is one past the last item and -1 is below the first; both give 1501.
        Assert.Equal(1501, Module1.bt(s, 2));
        Assert.Equal(1501, Module1.bt(s, -1));
        // The selection is still 1 after the two rejected calls, so a bad index leaves it
        // unchanged.
        Assert.Equal(1, Module1.bs(s));
        Assert.Equal(2, Module1.bw(s));
        // Property order is not assumed: a is found by name, and b is taken as the other index.
        int a = Item(1).GetProperty(0).GetName() == "a" ? 0 : 1;
        Assert.True(Module1.ca(s, a));
        Assert.False(Module1.ca(s, 1 - a));
        // Index 2 is past both properties, yet false is expected rather than an error code.
        Assert.False(Module1.ca(s, 2));
        Assert.Equal(0, Module1.cl(s, 1));
        Assert.Equal(1501, Module1.cl(s, 2));
        Assert.Equal(0, Module1.cg(s));
        Assert.Equal(0, Module1.bv(s));
        Assert.Equal(0, Module1.bw(s));
    }

    [Fact]
    public void SetsAVariableForLaterCommands()
    {
        IntPtr name = Marshal.StringToCoTaskMemUTF8("greeting"), value = Marshal.StringToCoTaskMemUTF8("hello");
        Assert.Equal(0, Module1.cf(s, (sbyte*)name, (sbyte*)value));
        // The buffers are freed right after cf returns, so the later $greeting run shows the value
        // outlived them.
        Marshal.FreeCoTaskMem(name);
        Marshal.FreeCoTaskMem(value);
        Assert.Equal(0, Run("$greeting"));
        Assert.Equal("hello", Item(0).GetValue());
    }

    [Fact]
    public void InterruptsARunningCommandFromAnotherThread()
    {
        // No command has run on this core yet, so cj is expected to fail with 1503 and this
        // message.
        Assert.Equal(1503, Module1.cj(s));
        Assert.Equal("No run space is initialized.", LastError());
        int result = -1;
        Thread running = new Thread(() => result = Run("'first'; Start-Sleep -Seconds 30; 'second'"));
        running.Start();
        // Polls until the first item is in, so the interrupt arrives during Start-Sleep and not
        // before the run starts.
        while (Module1.bv(s) == 0)
            Thread.Sleep(20);
        Assert.Equal(0, Module1.cj(s));
        // A 10-second join against a 30-second sleep shows that the interrupt cut the sleep short.
        Assert.True(running.Join(TimeSpan.FromSeconds(10)));
        // The interrupted run still returns 0 and keeps only 'first'.
        Assert.Equal(0, result);
        Assert.Equal(1, Module1.bv(s));
        Assert.Equal(1503, Module1.cj(s));
        Assert.Equal("Cannot interrupt while no command is executing.", LastError());
    }

    [Fact]
    public void InterruptFromTheStreamingCallbackKeepsTheResultsReadSoFar()
    {
        // Streaming has to be switched on for the callback to fire, as the next test shows.
        Module1.cd(s, true);
        s->mt = &InterruptAfterTwo;
        // The callback stops the run at two items, so 3 never arrives, and the return is still 0.
        Assert.Equal(0, Run("1; 2; Start-Sleep -Seconds 30; 3"));
        Assert.Equal(2, Module1.bv(s));
    }

    [Fact]
    public void StreamingCallsTheCallbackAfterEachItem()
    {
        s->mt = &CountItem;
        itemsSeen = "";
        Assert.Equal(0, Run("1, 2, 3"));
        // With streaming off, the callback was never called, so nothing was appended.
        Assert.Equal("", itemsSeen);
        Assert.Equal(0, Module1.cd(s, true));
        Assert.True(Module1.ce(s));
        Assert.Equal(0, Run("1, 2, 3"));
        // The read that finds the output's end may call it once more, with no new item.
        Assert.Matches("^1233?$", itemsSeen);
    }

    [Fact]
    public void MakesTheRunspaceWithLocationProfileAndHost()
    {
        // HOME is pointed at a fresh directory, so the expected location and profile paths fall
        // under it; it is restored in finally.
        string home = Directory.CreateTempSubdirectory().FullName, oldHome = Environment.GetEnvironmentVariable("HOME");
        string profiles = Directory.CreateDirectory(Path.Combine(home, "Documents", "WindowsPowershell")).FullName;
        // The expected $PROFILE is this file, named Test_profile.ps1 after the "Test" passed to
        // br.
        File.WriteAllText(Path.Combine(profiles, "Test_profile.ps1"), "$fromProfile = 'loaded'");
        Environment.SetEnvironmentVariable("HOME", home);
        try
        {
            Assert.Equal(0, Call(&Module1.br, s, "Test"));
            Assert.Equal("Test", new string(Module1.bq(s)));
            Assert.Equal(0, Module1.bp(s, true));
            Assert.True(Module1.bo(s));
            Assert.Equal(0, Module1.ck(s));
            Assert.Equal(0, Run("(Get-Location).Path; $PROFILE; $fromProfile; (Get-Command more).CommandType.ToString(); $Host.Name"));
            Assert.Equal(new[] { Path.Combine(home, "Documents"), Path.Combine(profiles, "Test_profile.ps1"), "loaded", "Filter", "PSHostImpl" },
                new[] { Item(0).GetValue(), Item(1).GetValue(), Item(2).GetValue(), Item(3).GetValue(), Item(4).GetValue() });
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.Delete(home, true);
        }
    }

    [Fact]
    public void CountsNonTerminatingErrorsWhileTheCommandSucceeds()
    {
        // Write-Error does not stop the run: 'after' still arrives, both errors are counted, and
        // the text of the last one is kept.
        Assert.Equal(0, Run("Write-Error 'bad'; 'after'; Write-Error 'worse'"));
        Assert.Equal(1, Module1.bv(s));
        Assert.Equal(2u, Module1.cn(s));
        Assert.Equal("Microsoft.PowerShell.Commands.WriteErrorException : worse", LastError());
        // A clean run is expected to reset the error count to 0.
        Assert.Equal(0, Run("'clean'"));
        Assert.Equal(0u, Module1.cn(s));
    }

    [Fact]
    public void MakesAndFreesACore()
    {
        CPSHostCore* core = (CPSHostCore*)NativeMemory.Alloc((nuint)sizeof(CPSHostCore));
        // Filling with 0xFF means each field checked next must have been set by bl rather than
        // left at zero by chance.
        new Span<byte>(core, sizeof(CPSHostCore)).Fill(0xFF);
        Assert.True(core == Module1.bl(core));
        Assert.Equal((0, false, 0u), (core->mg, core->me, core->tv));
        Assert.Empty(Module1.dh(&core->mh));
        Assert.Null(Module1.dq(&core->mk));
        Assert.Equal(0, Call(&Module1.ch, core, "1"));
        // The runspace is captured before bm, so its Closed state can still be checked afterwards.
        System.Management.Automation.Runspaces.Runspace runspace = Module1.dr(&core->mk);
        Module1.bm(core);
        Assert.Equal(System.Management.Automation.Runspaces.RunspaceState.Closed, runspace.RunspaceStateInfo.State);
        Assert.True(core->mh.__Instance == null && core->mk.__Instance == null && core->mq.__Instance == null);
        NativeMemory.Free(core);
    }

    [Fact]
    public void ModuleStartsOnLoadAndItsExitRunsOnce()
    {
        // Module start is expected to have finished before any test body runs.
        Assert.Equal(1, Module1.al);
        Assert.Equal(b.Progress.State.Finished, Module1.ae);
        Assert.True(Module1.au);
        Assert.True(Module1.bh != null);
        Module1.ey(null, EventArgs.Empty);
        Assert.Equal((1, 0, false), (Module1.ab, Module1.ax, Module1.au));
        Assert.True(Module1.bh == null);
        // A second direct call to ey is expected to leave ax at 0.
        Module1.ey(null, EventArgs.Empty);
        Assert.Equal(0, Module1.ax);
    }
}
