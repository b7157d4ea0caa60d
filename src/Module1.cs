/*
 * Module1 hosts a PowerShell runspace behind a native block, CPSHostCore, reached by pointer;
 * callers get integer status codes and UTF-8 byte buffers back. bl fills the block with GCHandles
 * that hold the shell id, the result list, the runspace, the last-error text, the current pipeline
 * and the host object, and bm disposes the runspace and frees those handles. A command runs
 * through cv, or through the synchronous ch overload for set-up steps; either one creates the
 * runspace on demand through ck, and cw turns each output item into a CPSObject by way of cx. The
 * rest is the load and unload path: fs starts it when the assembly loads, and fa and eu count the
 * load in ax, record each stage's progress and build two exit lists in unmanaged memory. ey and ez
 * later run those lists and decrement the count.
 */
using Microsoft.Rx.PowerShell;

internal unsafe partial class Module1
{
    /// <summary>
    /// Once-only guard for ey: Interlocked.Exchange swaps it from 0 to 1, so only the first call
    /// that finds it 0 runs the domain exit list. ei sets it back to 0.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static int ab;

    /// <summary>
    /// Progress of the appdomain exit-list stage in eu, moved from Started to Finished around
    /// _initatexit_app_domain. en sets it back to NotStarted.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static b.Progress.State ae;

    /// <summary>
    /// Set in eu to whether the current domain is the default one, which decides whether ep runs.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static bool ag;

    /// <summary>
    /// Progress of the native stage in eu; el sets it back to NotStarted.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static b.Progress.State aj;

    /// <summary>
    /// Set to 1 only after every stage of eu has finished, and ey does nothing while it is 0. A
    /// domain that failed to start therefore never runs its exit list through ey.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static int al;

    /// <summary>
    /// Progress of the vtable stage in eu; ek sets it back to NotStarted.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static b.Progress.State ao;

    /// <summary>
    /// Progress of the process stage in eu, which builds the process exit list; em sets it back to
    /// NotStarted.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static b.Progress.State ar;

    /// <summary>
    /// True once eu has built the process exit list. ew clears it, ex reads it to decide whether ew
    /// runs, and ef reads it as well.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static bool au;

    /// <summary>
    /// Set in eu only when ee reports a native part, and ew clears it. ex and ef read it alongside
    /// au.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static bool aw;

    /// <summary>
    /// Count of started loads, changed only with Interlocked. fa increments it, and ey and ez
    /// decrement it. The caller that brings it to zero also runs ex, the process-level cleanup.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static int ax;

    /// <summary>
    /// Capacity of the appdomain exit list; while it is 0 the list was never built and
    /// _app_exit_callback skips it.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// uint.MaxValue marks that no DllMain reason has been recorded, and eb tests for that value.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static uint __native_dllmain_reason = uint.MaxValue;

    /// <summary>
    /// ew sets this back to __uninitialized after _cexit; ef compares it with that value.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static global::__enative_startup_state __native_startup_state;

    /// <summary>
    /// uint.MaxValue marks that no reason of this kind has been recorded, and eb tests for it.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static uint __native_vcclrit_reason = uint.MaxValue;

    /// <summary>
    /// Start of the appdomain exit list, stored in encoded form by _encode_pointer; fd decodes it
    /// before use.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static delegate*<void> *__onexitbegin_app_domain;

    /// <summary>
    /// End of the appdomain exit list, also encoded. It is set equal to the start when the list is
    /// built, so a new list has no entries.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static delegate*<void> *__onexitend_app_domain;

    /// <summary>
    /// ew calls _cexit and resets __native_startup_state only while this is true, and then clears
    /// it.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static bool ba;

    /// <summary>
    /// Capacity of the process exit list; _exit_callback skips the list while this is 0.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static uint be;

    /// <summary>
    /// Encoded start of the process exit list, set by _initatexit_m.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static delegate*<void> *bf;

    /// <summary>
    /// Encoded end of the process exit list, equal to bf right after set-up.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static delegate*<void> *bg;

    /// <summary>
    /// Raw pointer form of the GCHandle that holds the shared lock object, or null while no lock
    /// object exists.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static void *bh;

    /// <summary>
    /// Number of current holders of the lock object. fj raises it, and fl lowers it and frees the
    /// handle in bh when it reaches 0.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType()]internal static int bi;

    /// <summary>
    /// These bind exports of the C runtime (msvcrt) and kernel32 through P/Invoke.
    /// SetLastError=true makes the runtime save the thread's last Win32 error after each call,
    /// where Marshal.GetLastWin32Error can read it.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern int __CxxQueryExceptionSize();

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern int __CxxDetectRethrow(void *p0);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern int strncpy_s(sbyte *p0, uint p1, sbyte *p2, uint p3);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern int wcstombs_s(uint *p0, sbyte *p1, uint p2, char *p3, uint p4);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void __CxxUnregisterExceptionObject(void *p0, int p1);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void delete(void *p0);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern int __CxxExceptionFilter(void *p0, void *p1, int p2, void *p3);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern int __CxxRegisterExceptionObject(void *p0, void *p1);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void *malloc(uint p0);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void free(void *p0);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void *_getFiberPtrId();

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void _amsg_exit(int p0);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void __security_init_cookie();

    /// <summary>
    /// Sleep uses StdCall, the Win32 API convention; the C runtime entries around it use Cdecl.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("kernel32", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void Sleep(uint p0);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void fo(string p0);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void fp();

    /// <summary>
    /// ew calls this on process-level cleanup, but only while ba is set.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void _cexit();

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS *p0);

    [global::System.Runtime.InteropServices.DllImport("msvcrt", CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=true)][global::System.Security.SuppressUnmanagedCodeSecurity()]public static extern void terminate();

    /// <summary>
    /// Prepares a zeroed host block. Each managed slot gets its own GCHandle, created empty; only
    /// the result slot gets a target at once, a new ArrayList. bm must run later to release every
    /// handle made here.
    /// </summary>
    internal static CPSHostCore *bl(CPSHostCore *s)
    {
        // Every field starts cleared; the runspace is made later, on demand.
        *s = default(CPSHostCore);
        // mf holds the shell id. dl reads it back in bq, cq and cs, and a null value there yields
        // the plain profile.ps1 file name.
        Module1.di(&s->mf);
        // de has to run first because dg looks up the handle through the __Instance pointer that
        // de stores.
        Module1.dg(Module1.de(&s->mh), new global::System.Collections.ArrayList());
        // The runspace slot stays empty until ck fills it on first use.
        Module1.dm(&s->mk);
        // mo holds the last-error text. dc, db, cj, ck, ci and cw overwrite it, and cm hands it
        // out.
        Module1.di(&s->mo);
        // mp holds a pipeline only while cv is running one; cv, ch and ck test it to refuse
        // overlapping work.
        Module1.ds(&s->mp);
        // mq holds the host object that ck creates anew for each runspace.
        Module1.dx(&s->mq);
        return s;
    }

    /// <summary>
    /// Releases what bl set up. The runspace is disposed first, while its handle can still reach
    /// it; after dn frees that handle the object can no longer be found from the block.
    /// </summary>
    internal static void bm(CPSHostCore *s)
    {
        // The runspace is created lazily, so a block that never ran a command has none to dispose.
        if (Module1.dq(&s->mk) != ((null)))
            Module1.dr(&s->mk).Dispose();
        Module1.dj(&s->mf);
        Module1.df(&s->mh);
        Module1.dn(&s->mk);
        Module1.dj(&s->mo);
        Module1.dt(&s->mp);
        Module1.dy(&s->mq);
    }

    /// <summary>
    /// Reports whether profile scripts run when a runspace opens.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool bo(CPSHostCore *s)
    {
        return s->me;
    }

    /// <summary>
    /// The flag is read only by co when ck opens a runspace, so changing it has no effect on a
    /// runspace that is already open.
    /// </summary>
    internal static int bp(CPSHostCore *s, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]bool runProfiles)
    {
        s->me = runProfiles;
        return 0;
    }

    /// <summary>
    /// The returned pointer aims into the block's tr buffer, which the next bk(s, ...) call
    /// overwrites. Copy the text if it is needed later; a null shell id comes back as an empty
    /// string.
    /// </summary>
    internal static sbyte *bq(CPSHostCore *s)
    {
        return Module1.bk(s, Module1.dl(&s->mf));
    }

    /// <summary>
    /// The native text is copied into a new managed string, so the caller may free its buffer
    /// afterwards. The new shell id affects $PROFILE and the profile paths only from the next
    /// runspace made by ck.
    /// </summary>
    internal static int br(CPSHostCore *s, sbyte *shellId)
    {
        Module1.dk(&s->mf, new global::System.String(shellId));
        return 0;
    }

    /// <summary>
    /// mg is the cursor into the result list that bw, ca and cl use; cg resets it to 0 before each
    /// command.
    /// </summary>
    internal static int bs(CPSHostCore *s)
    {
        return s->mg;
    }

    /// <summary>
    /// Accepts indexes 0 through Count-1 and otherwise keeps the old cursor. With 3 results, 2 is
    /// accepted and returns 0, while 3 returns 1501. With no results, every index returns 1501.
    /// </summary>
    internal static int bt(CPSHostCore *s, int index)
    {
        if (index >= 0 && index < Module1.dh(&s->mh).Count)
        {
            s->mg = index;
            return 0;
        }
        else
            return 1501;
    }

    /// <summary>
    /// Number of converted results from the last command.
    /// </summary>
    internal static int bv(CPSHostCore *s)
    {
        return Module1.dh(&s->mh).Count;
    }

    /// <summary>
    /// Property count of the object under the cursor. It is 0 when the cursor is out of range or
    /// the slot holds null, and callers use it as the bound for property indexes.
    /// </summary>
    internal static int bw(CPSHostCore *s)
    {
        if (s->mg >= 0 && s->mg < Module1.dh(&s->mh).Count)
        {
            CPSObject current = (CPSObject)Module1.dh(&s->mh)[s->mg];
            if (current == null)
                return 0;
            return current.GetProperties().Count;
        }
        else
            return 0;
    }

    /// <summary>
    /// True only when a current object exists, cl accepts the index, and that property was stored
    /// as null by cx.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool ca(CPSHostCore *s, int index)
    {
        if (s->mg >= 0 && s->mg < Module1.dh(&s->mh).Count)
        {
            CPSObject current = (CPSObject)Module1.dh(&s->mh)[s->mg];
            if (current == null)
                return false;
            // A property index that cl refuses has no property to be null.
            if (Module1.cl(s, index) != 0)
                return false;
            return current.GetProperty(index).GetIsNull();
        }
        else
            return false;
    }

    /// <summary>
    /// Sets ms, which dd checks before calling the mt callback after each item that cw reads.
    /// </summary>
    internal static int cd(CPSHostCore *s, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]bool streaming)
    {
        s->ms = streaming;
        return 0;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool ce(CPSHostCore *s)
    {
        return s->ms;
    }

    /// <summary>
    /// Sets a PowerShell variable, creating the runspace first when there is none. If ck fails, its
    /// status code is returned and no variable is set. Both name and value arrive as strings, so
    /// the variable holds text; any exception becomes the last-error text and status 1503.
    /// </summary>
    internal static int cf(CPSHostCore *s, sbyte *name, sbyte *value)
    {
        int result = default(int);
        if (Module1.dq(&s->mk) == ((null)))
        {
            result = Module1.ck(s);
            if (result != 0)
                return result;
        }

        try
        {
            Module1.dr(&s->mk).SessionStateProxy.SetVariable(new global::System.String(name), new global::System.String(value));
        }
        catch (global::System.Exception exception)
        {
            Module1.dc(s, exception);
            result = 1503;
        }

        return result;
    }

    /// <summary>
    /// Called at the start of each command so the list, the cursor and the error count tv describe
    /// only the latest command.
    /// </summary>
    internal static int cg(CPSHostCore *s)
    {
        s->mg = 0;
        s->tv = 0;
        Module1.dh(&s->mh).Clear();
        return 0;
    }

    /// <summary>
    /// Runs the text through cv with output collection on, so results and errors land in the list
    /// and the last-error text.
    /// </summary>
    internal static int ch(CPSHostCore *s, sbyte *command)
    {
        return Module1.cv(s, new global::System.String(command), true);
    }

    /// <summary>
    /// The path is resolved against the process's current directory before the check. A missing
    /// file stores a message naming the full path and returns 1504 without touching the runspace.
    /// </summary>
    internal static int ci(CPSHostCore *s, sbyte *path)
    {
        global::System.String fullPath = global::System.IO.Path.GetFullPath(new global::System.String(path));
        if (!global::System.IO.File.Exists(fullPath))
        {
            global::System.String message = "Script file " + fullPath + " does not exist.";
            Module1.dk(&s->mo, message);
            return 1504;
        }

        // The call operator & runs the script by its quoted path. For example, D:\it's.ps1 becomes
        // & 'D:\it''s.ps1', so spaces and quotes in the path survive.
        return Module1.cv(s, "& " + Module1.cu(s, fullPath), true);
    }

    /// <summary>
    /// Stops the command that cv is running. mp holds a pipeline only during cv, so this is reached
    /// from code that runs at that time, for example the callback that dd invokes or another
    /// thread.
    /// </summary>
    internal static int cj(CPSHostCore *s)
    {
        if (Module1.dq(&s->mk) == ((null)))
        {
            Module1.dk(&s->mo, "No run space is initialized.");
            return 1503;
        }

        // No pipeline is recorded, so no command is executing and nothing can be interrupted.
        if (Module1.dv(&s->mp) == ((null)))
        {
            Module1.dk(&s->mo, "Cannot interrupt while no command is executing.");
            return 1503;
        }

        int result = 0;
        try
        {
            // StopAsync is requested only while the pipeline is Running; a pipeline in any other
            // state is left alone.
            if (Module1.dw(&s->mp).PipelineStateInfo.State == global::System.Management.Automation.Runspaces.PipelineState.Running)
                Module1.dw(&s->mp).StopAsync();
        }
        catch (global::System.Exception exception)
        {
            Module1.dc(s, exception);
            result = 1503;
        }

        // mr is raised in every case that gets this far, so the read loops in cw stop at their
        // next check. cw then returns 0 without reading errors.
        s->mr = true;
        return result;
    }

    /// <summary>
    /// Replaces the runspace: any old one is disposed, a new PSHostImpl is made, and a runspace
    /// bound to that host is created and opened. co then prepares it. Any exception becomes the
    /// last-error text and status 1503.
    /// </summary>
    internal static int ck(CPSHostCore *s)
    {
        // Refused while a pipeline is recorded in mp, because disposing the runspace would pull it
        // out from under the running command.
        if (Module1.dq(&s->mk) != ((null)) && Module1.dv(&s->mp) != ((null)))
        {
            Module1.dk(&s->mo, "Cannot create new runspace while a command is executing.");
            return 1503;
        }

        // Disposed before the slot is overwritten; the same GCHandle is then pointed at the new
        // runspace.
        if (Module1.dq(&s->mk) != ((null)))
            Module1.dq(&s->mk).Dispose();
        int result = 0;
        try
        {
            Module1.dz(&s->mq, new PSHostImpl());
            Module1.dp(&s->mk, global::System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace(Module1.ea(&s->mq)));
            Module1.dr(&s->mk).Open();
            // co runs commands through the synchronous ch overload. By then the runspace slot is
            // filled, so ch does not call back into ck.
            Module1.co(s);
        }
        catch (global::System.Exception exception)
        {
            Module1.dc(s, exception);
            result = 1503;
        }

        return result;
    }

    /// <summary>
    /// Returns 0 for a valid property index of the current result and 1501 otherwise. When there is
    /// no current result, bw gives a count of 0, so every index is refused.
    /// </summary>
    internal static int cl(CPSHostCore *s, int index)
    {
        if (index >= 0 && index < Module1.bw(s))
            return 0;
        return 1501;
    }

    /// <summary>
    /// Uses the tn buffer, not the tr buffer that bq uses, so a shell-id pointer and an error
    /// pointer can be held at the same time. Each stays valid only until the next cm or bq call.
    /// </summary>
    internal static sbyte *cm(CPSHostCore *s)
    {
        return Module1.bk(Module1.dl(&s->mo), (sbyte*)&s->tn);
    }

    internal static uint cn(CPSHostCore *s)
    {
        return *(uint*)((byte*)s + 2092);
    }

    /// <summary>
    /// Prepares a newly opened runspace in four steps: it changes to the Documents folder, defines
    /// the more filter, sets $PROFILE, and dot-sources the profiles when me is set. The synchronous
    /// ch runs each step with output collection off, and each one clears the result list through
    /// cg.
    /// </summary>
    internal static void co(CPSHostCore *s)
    {
        global::System.String folder = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal);
        // Falls back to the common application data folder when the Documents folder does not
        // exist.
        if (!global::System.IO.Directory.Exists(folder))
            folder = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.CommonApplicationData);
        // The folder is escaped by ct and wrapped in single quotes, so a folder named D:\it's
        // becomes set-location 'D:\it''s'.
        Module1.ch(s, "set-location '" + Module1.ct(s, folder) + "'", false);
        Module1.cp(s);
        Module1.cq(s);
        if (s->me)
            Module1.cs(s);
    }

    internal static void cp(CPSHostCore *s)
    {
        // Defines a filter named more that pipes each incoming object to Out-Host -Paging.
        Module1.ch(s, "filter more { $_ | Out-Host -Paging }", false);
    }

    internal static void cq(CPSHostCore *s)
    {
        // $PROFILE points at the current-user, this-shell file. With shell id Ex, that is
        // Documents\WindowsPowershell\Ex_profile.ps1, whether or not the file exists.
        global::System.String profilePath = Module1.cr(s, Module1.dl(&s->mf), true);
        Module1.dr(&s->mk).SessionStateProxy.SetVariable("PROFILE", profilePath);
    }

    /// <summary>
    /// Builds a profile path from two choices. currentUser picks the Documents folder plus
    /// WindowsPowershell; otherwise the system folder plus WindowsPowerShell\v1.0 is used. A
    /// non-empty shell id is put in front of the file name. For example, shell id Ex with
    /// currentUser false and system folder C:\Windows\System32 gives
    /// C:\Windows\System32\WindowsPowerShell\v1.0\Ex_profile.ps1.
    /// </summary>
    internal static global::System.String cr(CPSHostCore *s, global::System.String shellId, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]bool currentUser)
    {
        global::System.String folder;
        if (currentUser)
        {
            folder = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal);
            folder = global::System.IO.Path.Combine(folder, "WindowsPowershell");
        }
        else
        {
            folder = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.System);
            folder = global::System.IO.Path.Combine(folder, "WindowsPowerShell\\v1.0\\");
        }

        global::System.String fileName = "profile.ps1";
        if (!global::System.String.IsNullOrEmpty(shellId))
        {
            fileName = shellId + "_" + fileName;
        }

        return global::System.IO.Path.Combine(folder, fileName);
    }

    /// <summary>
    /// Dot-sources up to four profiles in a fixed order: all users and all shells, all users and
    /// this shell, current user and all shells, current user and this shell. A file that does not
    /// exist is skipped. Dot-sourcing runs each script in the session scope, so a later profile can
    /// redefine what an earlier one set. With a null or empty shell id, the this-shell paths equal
    /// the all-shells paths, so the same file is dot-sourced twice.
    /// </summary>
    internal static void cs(CPSHostCore *s)
    {
        global::System.String allUsersAllShells = Module1.cr(s, null, false);
        if (global::System.IO.File.Exists(allUsersAllShells))
            Module1.ch(s, ". " + Module1.cu(s, allUsersAllShells), false);
        e *shellIdRoot = &s->mf;
        global::System.String allUsersThisShell = Module1.cr(s, Module1.dl(shellIdRoot), false);
        if (global::System.IO.File.Exists(allUsersThisShell))
            Module1.ch(s, ". " + Module1.cu(s, allUsersThisShell), false);
        global::System.String currentUserAllShells = Module1.cr(s, null, true);
        if (global::System.IO.File.Exists(currentUserAllShells))
            Module1.ch(s, ". " + Module1.cu(s, currentUserAllShells), false);
        global::System.String currentUserThisShell = Module1.cr(s, Module1.dl(shellIdRoot), true);
        if (global::System.IO.File.Exists(currentUserThisShell))
            Module1.ch(s, ". " + Module1.cu(s, currentUserThisShell), false);
    }

    /// <summary>
    /// Doubles backticks and then single quotes. For example, a'b`c becomes a''b``c, ready to be
    /// placed between single quotes.
    /// </summary>
    internal static global::System.String ct(CPSHostCore *s, global::System.String text)
    {
        return text.Replace("`", "``").Replace("'", "''");
    }

    /// <summary>
    /// Produces a single-quoted literal; for example, C:\a'b becomes 'C:\a''b'.
    /// </summary>
    internal static global::System.String cu(CPSHostCore *s, global::System.String text)
    {
        return global::System.String.Format("'{0}'", Module1.ct(s, text));
    }

    /// <summary>
    /// Runs a command synchronously with Invoke and does not record it in mp, so cj cannot find or
    /// stop it. co uses it for set-up steps.
    /// </summary>
    internal static int ch(CPSHostCore *s, global::System.String command, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]bool fireResults)
    {
        global::System.Management.Automation.Runspaces.Pipeline pipeline = null;
        if (Module1.dv(&s->mp) != ((null)))
        {
            Module1.dk(&s->mo, "Cannot execute a new command while an existing command is executing.");
            return 1503;
        }

        // The status code from ck is not examined here. A failure in the steps below is caught and
        // reported as 1503.
        if (Module1.dq(&s->mk) == ((null)))
            Module1.ck(s);
        int result = 0;
        try
        {
            try
            {
                // The result list is cleared before the pipeline is built, so even a command that
                // fails leaves an empty list behind.
                Module1.cg(s);
                pipeline = Module1.dr(&s->mk).CreatePipeline(command, false);
                pipeline.Invoke();
                if (fireResults)
                    result = Module1.cw(s, pipeline.Output, pipeline.Error);
            }
            catch (global::System.Exception exception)
            {
                Module1.dc(s, exception);
                result = 1503;
            }
        }
        finally
        {
            // The pipeline is disposed whether the command succeeded or threw.
            if (pipeline != ((null)))
                pipeline.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Runs a command asynchronously and records it in mp so cj can stop it. cw reads output and
    /// errors while the command runs, and the method then waits for the pipeline's final state. The
    /// finally block clears mp and mr so the next command is accepted.
    /// </summary>
    internal static int cv(CPSHostCore *s, global::System.String command, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]bool fireResults)
    {
        global::System.Management.Automation.Runspaces.Pipeline pipeline = null;
        if (Module1.dv(&s->mp) != ((null)))
        {
            Module1.dk(&s->mo, "Cannot execute a new command while an existing command is executing.");
            return 1503;
        }

        if (Module1.dq(&s->mk) == ((null)))
            Module1.ck(s);
        int result = 0;
        try
        {
            try
            {
                Module1.cg(s);
                pipeline = Module1.dr(&s->mk).CreatePipeline(command, false);
                // The pipeline is recorded before it starts, so an interrupt request during
                // start-up can find it.
                Module1.du(&s->mp, pipeline);
                // Clears any interrupt left over from an earlier command.
                s->mr = false;
                // With its input closed, the pipeline does not wait for objects from the caller.
                pipeline.Input.Close();
                // The runspace lets go of the pipeline only once it has reported its final state,
                // so that state is awaited before the next command may run.
                global::System.Threading.ManualResetEventSlim finished = new global::System.Threading.ManualResetEventSlim(false);
                // The handler is attached before InvokeAsync, so a command that finishes at once
                // still signals the event.
                pipeline.StateChanged += (sender, arguments) =>
                {
                    if (arguments.PipelineStateInfo.State == global::System.Management.Automation.Runspaces.PipelineState.Completed || arguments.PipelineStateInfo.State == global::System.Management.Automation.Runspaces.PipelineState.Failed || arguments.PipelineStateInfo.State == global::System.Management.Automation.Runspaces.PipelineState.Stopped)
                        finished.Set();
                };
                pipeline.InvokeAsync();
                if (fireResults)
                    result = Module1.cw(s, pipeline.Output, pipeline.Error);
                finished.Wait();
            }
            catch (global::System.Exception exception)
            {
                Module1.dc(s, exception);
                result = 1503;
            }
        }
        finally
        {
            // mp is cleared before the pipeline is disposed, so cj never finds a disposed pipeline
            // in the slot.
            Module1.du(&s->mp, null);
            s->mr = false;
            if (pipeline != ((null)))
                pipeline.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Drains the output reader, then the error reader, calling dd after each item. It returns 1503
    /// with the reason text when the pipeline failed, and 0 otherwise or after an interrupt.
    /// </summary>
    internal static int cw(CPSHostCore *s, global::System.Management.Automation.Runspaces.PipelineReader<global::System.Management.Automation.PSObject> results, global::System.Management.Automation.Runspaces.PipelineReader<object> errors)
    {
        if (results == ((null)) && errors == ((null)))
            return 0;
        if (results != ((null)))
        {
            // Each Read waits for the next item or for the end of the pipeline. The mr check lets
            // an interrupt end the loop between items.
            while (results.EndOfPipeline == false && s->mr == false)
            {
                global::System.Management.Automation.PSObject item = results.Read();
                // A null item and AutomationNull, which marks "no object", are not real results, so
                // they are skipped and nothing is added to the results list.
                if ((object)item != null && (object)item != (object)global::System.Management.Automation.Internal.AutomationNull.Value)
                {
                    CPSObject converted = Module1.cx(s, item);
                    if (converted != null)
                        Module1.da(s, converted);
                }

                // dd runs after every item read, including skipped ones, so a streaming callback
                // sees the list grow one item at a time.
                Module1.dd(s);
            }
        }

        // After an interrupt, errors are not read and no failure is reported.
        if (s->mr)
            return 0;
        if (errors != ((null)))
        {
            while (errors.EndOfPipeline == false && s->mr == false)
            {
                global::System.Object error = errors.Read();
                // AutomationNull entries are skipped. Each other error updates the last-error text
                // and the count tv.
                if ((object)error != (object)global::System.Management.Automation.Internal.AutomationNull.Value)
                    Module1.db(s, error);
                Module1.dd(s);
            }
        }

        // Checked after both readers are drained. The reason is stored as type name and message,
        // for example System.Management.Automation.RuntimeException : boom.
        if (Module1.dw(&s->mp).PipelineStateInfo.State == global::System.Management.Automation.Runspaces.PipelineState.Failed)
        {
            global::System.String message = global::System.String.Concat(Module1.dw(&s->mp).PipelineStateInfo.Reason.GetType().FullName + " : ", Module1.dw(&s->mp).PipelineStateInfo.Reason.Message);
            Module1.dk(&s->mo, message);
            return 1503;
        }

        return 0;
    }

    /// <summary>
    /// Converts a PSObject. When the base object's type code is Object or Empty, only the type name
    /// is kept and every Property and NoteProperty member is copied. For any other type code, the
    /// value text comes from cz and only NoteProperty members are copied. For example, Int32 42
    /// gives base type System.Int32 and value 42, and a string's Length property is dropped. A null
    /// base object gives no type, no value and all properties.
    /// </summary>
    internal static CPSObject cx(CPSHostCore *s, global::System.Management.Automation.PSObject psObj)
    {
        global::System.String typeName = null;
        global::System.String value = null;
        bool isPrimitive = false;
        if (psObj.BaseObject != ((null)))
        {
            global::System.Type baseType = psObj.BaseObject.GetType();
            switch (global::System.Type.GetTypeCode(baseType))
            {
                case global::System.TypeCode.Empty:
                case global::System.TypeCode.Object:
                    typeName = baseType.FullName;
                    break;
                default:
                    typeName = baseType.FullName;
                    value = Module1.cz(s, psObj.BaseObject);
                    isPrimitive = true;
                    break;
            }
        }

        CPSObject result = new CPSObject();
        // Empty texts are not stored, so an empty string result has a base type but no value.
        if (!global::System.String.IsNullOrEmpty(typeName))
            result.SetBaseType(typeName);
        if (!global::System.String.IsNullOrEmpty(value))
            result.SetValue(value);
        global::System.Collections.Generic.IEnumerator<global::System.Management.Automation.PSPropertyInfo> enumerator = psObj.Properties.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                global::System.Management.Automation.PSPropertyInfo property = enumerator.Current;
                // Property members are dropped for values with a primitive-like type code;
                // NoteProperty members are kept in every case.
                if ((property.MemberType == global::System.Management.Automation.PSMemberTypes.Property && !isPrimitive) || property.MemberType == global::System.Management.Automation.PSMemberTypes.NoteProperty)
                {
                    global::System.Object propertyValue = Module1.cy(s, property);
                    CPSProperty converted = new CPSProperty();
                    converted.SetName(property.Name);
                    // A null value, or one whose getter threw in cy, takes its data type from the
                    // property's declared type name and is flagged as null. Otherwise the runtime
                    // type and the text from cz are stored.
                    if (propertyValue == null)
                    {
                        converted.SetDataType(property.TypeNameOfValue);
                        converted.SetIsNull(true);
                    }
                    else
                    {
                        converted.SetDataType(propertyValue.GetType().ToString());
                        converted.SetValue(Module1.cz(s, propertyValue));
                    }

                    result.AddProperty(converted);
                }
            }
        }
        finally
        {
            // The enumerator is disposed even if a conversion step throws.
            if (enumerator != ((null)))
                enumerator.Dispose();
        }

        return result;
    }

    internal static global::System.Object cy(CPSHostCore *s, global::System.Management.Automation.PSPropertyInfo property)
    {
        // Some properties throw when read (Get-Process has such); their value is taken as null.
        try
        {
            return property.Value;
        }
        catch (global::System.Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Turns a value into text by its type code. Numbers, booleans, chars and dates go through
    /// XmlConvert, so the text does not depend on culture: true gives true and 1.5 gives 1.5.
    /// DBNull gives an empty string, and Object and any other code use ToString. Callers pass only
    /// non-null values.
    /// </summary>
    internal static global::System.String cz(CPSHostCore *s, global::System.Object value)
    {
        switch (global::System.Type.GetTypeCode(value.GetType()))
        {
            case global::System.TypeCode.Object:
                return value.ToString();
            case global::System.TypeCode.DBNull:
                return "";
            case global::System.TypeCode.Boolean:
                return global::System.Xml.XmlConvert.ToString((bool)(value));
            case global::System.TypeCode.Char:
                return global::System.Xml.XmlConvert.ToString((char)(value));
            case global::System.TypeCode.SByte:
                return global::System.Xml.XmlConvert.ToString((sbyte)(value));
            case global::System.TypeCode.Byte:
                return global::System.Xml.XmlConvert.ToString((byte)(value));
            case global::System.TypeCode.Int16:
                return global::System.Xml.XmlConvert.ToString((short)(value));
            case global::System.TypeCode.UInt16:
                return global::System.Xml.XmlConvert.ToString((ushort)(value));
            case global::System.TypeCode.Int32:
                return global::System.Xml.XmlConvert.ToString((int)(value));
            case global::System.TypeCode.UInt32:
                return global::System.Xml.XmlConvert.ToString((uint)(value));
            case global::System.TypeCode.Int64:
                return global::System.Xml.XmlConvert.ToString((long)(value));
            case global::System.TypeCode.UInt64:
                return global::System.Xml.XmlConvert.ToString((global::System.UInt64)(value));
            case global::System.TypeCode.Single:
                return global::System.Xml.XmlConvert.ToString((float)(value));
            case global::System.TypeCode.Double:
                return global::System.Xml.XmlConvert.ToString((double)(value));
            case global::System.TypeCode.Decimal:
                return global::System.Xml.XmlConvert.ToString((decimal)(value));
            case global::System.TypeCode.DateTime:
                // RoundtripKind keeps the date's kind; for example, a UTC time is written with a
                // trailing Z.
                return global::System.Xml.XmlConvert.ToString((global::System.DateTime)(value), global::System.Xml.XmlDateTimeSerializationMode.RoundtripKind);
            case global::System.TypeCode.String:
                return (global::System.String)(value);
            default:
                return value.ToString();
        }
    }

    /// <summary>
    /// Results are appended in read order, so index 0 is the first output item of the command.
    /// </summary>
    internal static void da(CPSHostCore *s, CPSObject obj)
    {
        Module1.dh(&s->mh).Add(obj);
    }

    internal static void db(CPSHostCore *s, global::System.Object error)
    {
        // An error item is a PSObject around an ErrorRecord; its exception gives the last-error
        // text, and any other item gives its own text.
        global::System.Management.Automation.ErrorRecord record = global::System.Management.Automation.PSObject.AsPSObject(error).BaseObject as global::System.Management.Automation.ErrorRecord;
        if (record != null && record.Exception != null)
            Module1.dc(s, record.Exception);
        else
            Module1.dk(&s->mo, error.ToString());
        // tv counts every error since cg reset it, although the last-error text keeps only the
        // latest message.
        s->tv = s->tv + 1;
    }

    /// <summary>
    /// The message replaces the earlier one, for example System.IO.IOException : disk full.
    /// </summary>
    internal static void dc(CPSHostCore *s, global::System.Exception err)
    {
        global::System.String message = global::System.String.Concat(err.GetType().FullName + " : ", err.Message);
        Module1.dk(&s->mo, message);
    }

    /// <summary>
    /// The callback receives the block pointer, so it can read the results collected so far or call
    /// cj.
    /// </summary>
    internal static void dd(CPSHostCore *s)
    {
        if (s->ms && s->mt != ((null)))
            s->mt(s);
    }

    /// <summary>
    /// Writes into the block's tr buffer; each call replaces what the previous call wrote there.
    /// </summary>
    internal static sbyte *bk(CPSHostCore *s, global::System.String str)
    {
        return Module1.bk(str, (sbyte*)&s->tr);
    }

    /// <summary>
    /// The buffer must hold at least 1024 bytes, and a null string is written as an empty text.
    /// </summary>
    internal static sbyte *bk(global::System.String str, sbyte *buffer)
    {
        // The text is cut at a whole character so that it and its NUL fit in the 1024 bytes.
        global::System.Text.Encoding.UTF8.GetEncoder().Convert(global::System.MemoryExtensions.AsSpan(str ?? ""), new global::System.Span<byte>(buffer, 1023), true, out int charsUsed, out int bytesUsed, out bool completed);
        // bytesUsed is at most 1023, so the NUL always falls inside the buffer. For example, 2000
        // ASCII characters keep the first 1023 bytes, and a 3-byte character that would start at
        // byte 1022 is left out, putting the NUL at byte 1022.
        buffer[bytesUsed] = 0;
        return buffer;
    }

    /// <summary>
    /// Slot helper that allocates a GCHandle with no target and stores its pointer in __Instance.
    /// The handle keeps whatever target is set later alive and reachable from unmanaged memory,
    /// until df frees it.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static d *de(d *s)
    {
        global::System.IntPtr pointer = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc(null);
        s->__Instance = pointer.ToPointer();
        return s;
    }

    /// <summary>
    /// Frees the handle and nulls the slot, which lets the collector reclaim the target.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void df(d *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Free();
        s->__Instance = null;
    }

    /// <summary>
    /// Replaces the target of the existing handle; de must have run on this slot first.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static d *dg(d *s, global::System.Collections.ArrayList t)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Target = t;
        return s;
    }

    /// <summary>
    /// The cast fails if the handle's target is not an ArrayList.
    /// </summary>
    internal static global::System.Collections.ArrayList dh(d *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        return (global::System.Collections.ArrayList)(handle.Target);
    }

    /// <summary>
    /// Same pattern as de, for the string slots: the shell id, the last-error text and the stage
    /// messages.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static e *di(e *s)
    {
        global::System.IntPtr pointer = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc(null);
        s->__Instance = pointer.ToPointer();
        return s;
    }

    [global::System.Diagnostics.DebuggerStepThrough()]internal static void dj(e *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Free();
        s->__Instance = null;
    }

    /// <summary>
    /// Replaces the text held by the slot. eu uses this to swap stage messages without allocating a
    /// new handle.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static e *dk(e *s, global::System.String t)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Target = t;
        return s;
    }

    /// <summary>
    /// Returns the held string, or null when the slot was never given one.
    /// </summary>
    internal static global::System.String dl(e *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        return (global::System.String)(handle.Target);
    }

    /// <summary>
    /// Same pattern as de, for the runspace slot.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static f *dm(f *s)
    {
        global::System.IntPtr pointer = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc(null);
        s->__Instance = pointer.ToPointer();
        return s;
    }

    [global::System.Diagnostics.DebuggerStepThrough()]internal static void dn(f *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Free();
        s->__Instance = null;
    }

    [global::System.Diagnostics.DebuggerStepThrough()]internal static f *dp(f *s, global::System.Management.Automation.Runspaces.Runspace t)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Target = t;
        return s;
    }

    /// <summary>
    /// Returns the runspace or null; callers use it to test whether a runspace exists.
    /// </summary>
    internal static global::System.Management.Automation.Runspaces.Runspace dq(f *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        return (global::System.Management.Automation.Runspaces.Runspace)(handle.Target);
    }

    /// <summary>
    /// Reads the same slot as dq; callers use it once a runspace is expected to be there.
    /// </summary>
    internal static global::System.Management.Automation.Runspaces.Runspace dr(f *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        return (global::System.Management.Automation.Runspaces.Runspace)(handle.Target);
    }

    /// <summary>
    /// Same pattern as de, for the current-pipeline slot.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static g *ds(g *s)
    {
        global::System.IntPtr pointer = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc(null);
        s->__Instance = pointer.ToPointer();
        return s;
    }

    [global::System.Diagnostics.DebuggerStepThrough()]internal static void dt(g *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Free();
        s->__Instance = null;
    }

    [global::System.Diagnostics.DebuggerStepThrough()]internal static g *du(g *s, global::System.Management.Automation.Runspaces.Pipeline t)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Target = t;
        return s;
    }

    /// <summary>
    /// Returns null whenever no command is running through cv.
    /// </summary>
    internal static global::System.Management.Automation.Runspaces.Pipeline dv(g *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        return (global::System.Management.Automation.Runspaces.Pipeline)(handle.Target);
    }

    /// <summary>
    /// Reads the same slot as dv. cj and cw use it to reach the running pipeline's state.
    /// </summary>
    internal static global::System.Management.Automation.Runspaces.Pipeline dw(g *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        return (global::System.Management.Automation.Runspaces.Pipeline)(handle.Target);
    }

    /// <summary>
    /// Same pattern as de, for the host-object slot.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static h *dx(h *s)
    {
        global::System.IntPtr pointer = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc(null);
        s->__Instance = pointer.ToPointer();
        return s;
    }

    [global::System.Diagnostics.DebuggerStepThrough()]internal static void dy(h *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Free();
        s->__Instance = null;
    }

    [global::System.Diagnostics.DebuggerStepThrough()]internal static h *dz(h *s, PSHostImpl t)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        handle.Target = t;
        return s;
    }

    /// <summary>
    /// Returns the host that ck passes to RunspaceFactory.CreateRunspace.
    /// </summary>
    internal static PSHostImpl ea(h *s)
    {
        global::System.IntPtr pointer = new global::System.IntPtr(s->__Instance);
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)(pointer);
        return (PSHostImpl)(handle.Target);
    }

    /// <summary>
    /// Returns true when no DllMain reason is recorded, or when a vcclrit reason is recorded.
    /// Otherwise it returns true only if the recorded DllMain reason is neither 1 nor 0, which are
    /// process attach and detach in the DllMain convention.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool eb()
    {
        int dllMainReasonSet;
        // uint.MaxValue means that no DllMain reason has been recorded.
        if (Module1.__native_dllmain_reason == uint.MaxValue)
        {
            dllMainReasonSet = 0;
        }
        else
        {
            dllMainReasonSet = 1;
        }

        if (dllMainReasonSet == 0)
        {
            return true;
        }
        else
        {
            int vcclritReasonSet;
            if (Module1.__native_vcclrit_reason == uint.MaxValue)
            {
                vcclritReasonSet = 0;
            }
            else
            {
                vcclritReasonSet = 1;
            }

            if (vcclritReasonSet != 0)
            {
                return true;
            }
            else
            {
                int outsideAttachDetach;
                if (Module1.__native_dllmain_reason != 1 && Module1.__native_dllmain_reason != 0)
                    outsideAttachDetach = 1;
                else
                    outsideAttachDetach = 0;
                return outsideAttachDetach != 0;
            }
        }
    }

    /// <summary>
    /// Takes a cookie argument, does not use it, and returns 0; eg calls it with null.
    /// </summary>
    internal static int ec(void *cookie)
    {
        global::System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool ed()
    {
        // The module has a per-process part: its exit list.
        return true;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool ee()
    {
        // The module has no native part.
        return false;
    }

    /// <summary>
    /// With ee false, this reduces to au being false. It is true before eu builds the process exit
    /// list, false after, and true again once ew clears au.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool ef()
    {
        return Module1.ed() && Module1.au == false || Module1.ee() && Module1.aw == false && Module1.__native_startup_state == global::__enative_startup_state.__uninitialized;
    }

    /// <summary>
    /// Called from ep when the current domain is the default one.
    /// </summary>
    internal static void eg()
    {
        // The default domain is the only one, so the callback runs here directly.
        Module1.ec(null);
    }

    /// <summary>
    /// eh through en return the progress fields and flags that eu uses to their starting values:
    /// counters to 0, flags to false and stages to NotStarted.
    /// </summary>
    internal static void eh()
    {
        Module1.al = 0;
    }

    internal static void ei()
    {
        Module1.ab = 0;
    }

    internal static void ej()
    {
        Module1.ag = false;
    }

    internal static void ek()
    {
        Module1.ao = b.Progress.State.NotStarted;
    }

    internal static void el()
    {
        Module1.aj = b.Progress.State.NotStarted;
    }

    internal static void em()
    {
        Module1.ar = b.Progress.State.NotStarted;
    }

    internal static void en()
    {
        Module1.ae = b.Progress.State.NotStarted;
    }

    /// <summary>
    /// The stage message is stored before the step runs, so if it throws, fa reports this stage.
    /// </summary>
    internal static void ep(b.LanguageSupport *s)
    {
        Module1.dk((e*)s, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        Module1.eg();
    }

    /// <summary>
    /// ey is wrapped in an EventHandler and passed to fr; ey then runs the exit lists once the
    /// module is fully started.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void et(b.LanguageSupport *s)
    {
        Module1.dk((e*)s, "The C++ module failed to load during registration for the unload events.\n");
        Module1.fr(new global::System.EventHandler(Module1.ey));
    }

    /// <summary>
    /// Runs the start-up stages in order: vtable, default domain, native, process exit list,
    /// appdomain exit list, then registration through et. Before each stage, the message in s is
    /// swapped, so a failure in that stage reports it. Each progress field moves from Started to
    /// Finished, and stays at Started if its stage throws.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void eu(b.LanguageSupport *s)
    {
        Module1.dk((e*)s, "The C++ module failed to load during vtable initialization.\n");
        Module1.ao = b.Progress.State.Started;
        // Managed vtables need no fixing up here.
        Module1.ao = b.Progress.State.Finished;
        Module1.ag = global::System.AppDomain.CurrentDomain.IsDefaultAppDomain();
        if (Module1.ag)
            Module1.ep(s);
        Module1.dk((e*)s, "The C++ module failed to load during native initialization.\n");
        Module1.aj = b.Progress.State.Started;
        // ee returns false, so aw stays false here.
        if (Module1.ee())
            Module1.aw = true;
        Module1.aj = b.Progress.State.Finished;
        Module1.dk((e*)s, "The C++ module failed to load during process initialization.\n");
        Module1.ar = b.Progress.State.Started;
        if (Module1.ed())
        {
            // The result of _initatexit_m is not examined; au is set either way and later lets ex
            // call ew.
            Module1._initatexit_m();
            Module1.au = true;
        }

        Module1.ar = b.Progress.State.Finished;
        Module1.dk((e*)s, "The C++ module failed to load during appdomain initialization.\n");
        Module1.ae = b.Progress.State.Started;
        Module1._initatexit_app_domain();
        Module1.ae = b.Progress.State.Finished;
        // Marks the module as fully started, which allows ey to run its cleanup.
        Module1.al = 1;
        Module1.et(s);
    }

    /// <summary>
    /// Runs and frees the appdomain exit list.
    /// </summary>
    internal static void ev()
    {
        Module1._app_exit_callback();
    }

    /// <summary>
    /// Process-level cleanup: it runs and frees the process exit list, clears au and aw, and only
    /// when ba is set calls _cexit and resets the startup state. It returns 0.
    /// </summary>
    internal static int ew(void *cookie)
    {
        Module1._exit_callback();
        Module1.au = false;
        if (Module1.ba)
        {
            Module1._cexit();
            Module1.__native_startup_state = global::__enative_startup_state.__uninitialized;
            Module1.ba = false;
        }

        Module1.aw = false;
        return 0;
    }

    /// <summary>
    /// Runs ew only when some process-level part was set up.
    /// </summary>
    internal static void ex()
    {
        if (Module1.au || Module1.aw)
            Module1.ew(null);
    }

    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)][global::System.Runtime.ConstrainedExecution.PrePrepareMethod()]internal static void ey(global::System.Object source, global::System.EventArgs arguments)
    {
        // Nothing happens until eu has finished, and the Exchange lets only the first caller
        // through. For example, with one load, ax goes from 1 to 0, and both the domain list and
        // the process list run.
        if (Module1.al != 0 && global::System.Threading.Interlocked.Exchange(ref Module1.ab, 1) == 0)
        {
            // The decrement happens before the domain list runs, so a second handler cannot also
            // see itself as the last.
            bool isLast = System.Threading.Interlocked.Decrement(ref Module1.ax) == 0;
            Module1._app_exit_callback();
            if (isLast)
                Module1.ex();
        }
    }

    /// <summary>
    /// Undoes a start that failed after fa counted it: the count is decremented, the domain exit
    /// list runs, and if this was the last load the process part is cleaned up too. If the cleanup
    /// itself throws, that exception goes with the original to fq.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()][global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]internal static void ez(b.LanguageSupport *s, global::System.Exception innerException)
    {
        try
        {
            bool isLast = System.Threading.Interlocked.Decrement(ref Module1.ax) == 0;
            Module1.ev();
            if (isLast)
                Module1.ex();
        }
        catch (global::System.Exception exception)
        {
            Module1.fq(innerException, exception);
        }
        catch
        {
            Module1.fq(innerException, null);
        }
    }

    /// <summary>
    /// Starts the module. The load is counted first, then eu runs; on failure, ez undoes the count
    /// if it was taken, and the message of the failing stage goes with the exception to fo.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()][global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]internal static void fa(b.LanguageSupport *s)
    {
        bool counted = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            Module1.dk((e*)s, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // Code in a finally block is not interrupted by a thread abort, so the increment
                // and the counted flag change together.
                System.Threading.Interlocked.Increment(ref Module1.ax);
                counted = true;
            }

            Module1.eu(s);
        }
        catch (global::System.Exception exception)
        {
            // ez runs only when the increment took place, so ax is never decremented for a load it
            // does not count.
            if (counted)
                Module1.ez(s, exception);
            // dl reads back the message that eu stored last, which names the stage that was
            // running when the exception arose.
            Module1.fo(Module1.dl((e*)s), exception);
        }
        catch
        {
            if (counted)
                Module1.ez(s, null);
            Module1.fo(Module1.dl((e*)s), (global::System.Exception)(null));
        }
    }

    /// <summary>
    /// Allocates the handle that holds the stage messages; fc frees it.
    /// </summary>
    internal static b.LanguageSupport *fb(b.LanguageSupport *s)
    {
        Module1.di((e*)s);
        return s;
    }

    internal static void fc(b.LanguageSupport *s)
    {
        Module1.dj((e*)s);
    }

    [global::System.Diagnostics.DebuggerStepThrough()]internal static void fd(delegate*<void> *begin, delegate*<void> *end)
    {
        // Runs an exit list last-first, skipping emptied entries, then frees it and lets go of the
        // lock that its set-up took.
        delegate*<void> *first = (delegate*<void>*)(Module1._decode_pointer(begin));
        // Walks from the last entry back to the first, so entries registered as 1, 2, 3 run as 3,
        // 2, 1.
        for (delegate*<void> *entry = (delegate*<void>*)(Module1._decode_pointer(end)) - 1; entry >= first; entry--)
        {
            // Entries equal to the encoded null are skipped.
            if ((void*)(*entry) != Module1._encoded_null())
                ((delegate*<void>)(Module1._decode_pointer((void*)(*entry))))();
        }

        // The block is freed using the decoded start pointer, the same address that AllocHGlobal
        // returned.
        global::System.Runtime.InteropServices.Marshal.FreeHGlobal(new global::System.IntPtr(first));
        Module1.fl();
    }

    /// <summary>
    /// Returns the lock object's GCHandle boxed as a ValueType, or null when bh holds no handle.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static global::System.ValueType fe()
    {
        if (Module1.bh != ((null)))
        {
            global::System.IntPtr pointer = new global::System.IntPtr(Module1.bh);
            return global::System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Stores a new strong handle to the object in bh; the object stays alive until fh frees the
    /// handle.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void ff(global::System.Object obj)
    {
        global::System.IntPtr pointer = global::System.Runtime.InteropServices.GCHandle.ToIntPtr(global::System.Runtime.InteropServices.GCHandle.Alloc(obj));
        Module1.bh = pointer.ToPointer();
    }

    /// <summary>
    /// Returns the lock object, or null when there is none.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static global::System.Object fg()
    {
        global::System.ValueType handle = Module1.fe();
        if (handle == null)
            return null;
        return ((global::System.Runtime.InteropServices.GCHandle)(handle)).Target;
    }

    /// <summary>
    /// Frees the handle in bh and clears it; fl calls this when the holder count drops to 0.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void fh()
    {
        global::System.Runtime.InteropServices.GCHandle.FromIntPtr(new global::System.IntPtr(Module1.bh)).Free();
        Module1.bh = null;
    }

    [global::System.Diagnostics.DebuggerStepThrough()][return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool fi()
    {
        return Module1.fg() != null;
    }

    /// <summary>
    /// Creates the lock object on first use and resets the count to 0, then adds one holder. After
    /// both exit lists are built, bi is 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void fj()
    {
        if (!Module1.fi())
        {
            global::System.Object lockObject = new global::System.Object();
            Module1.bh = null;
            Module1.ff(lockObject);
            Module1.bi = 0;
        }

        Module1.bi = Module1.bi + 1;
    }

    /// <summary>
    /// Takes a hold on the lock object, then reports whether one exists.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()][return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]internal static bool fk()
    {
        Module1.fj();
        return Module1.fi();
    }

    /// <summary>
    /// Drops one holder; the second fd call, after both lists have run, brings the count to 0 and
    /// frees the handle.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void fl()
    {
        Module1.bi = Module1.bi - 1;
        if (Module1.bi == 0)
            Module1.fh();
    }

    /// <summary>
    /// Builds the process exit list with room for 32 entries. The start and end pointers are equal,
    /// so the list is empty, and the method returns 1 once the memory is in place.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static int _initatexit_m()
    {
        int result = 0;
        if (Module1.fk())
        {
            // Room for 32 function pointers of the running size, the capacity set on the next lines.
            global::System.IntPtr memory = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(32 * sizeof(delegate*<void>));
            Module1.bf = (delegate*<void>*)(Module1._encode_pointer(memory.ToPointer()));
            Module1.bg = Module1.bf;
            Module1.be = 32;
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// Same set-up for the appdomain exit list, except that the method returns 1 in every case.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static int _initatexit_app_domain()
    {
        if (Module1.fk())
        {
            global::System.IntPtr memory = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(32 * sizeof(delegate*<void>));
            Module1.__onexitbegin_app_domain = (delegate*<void>*)(Module1._encode_pointer(memory.ToPointer()));
            Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
            Module1.__exit_list_size_app_domain = 32;
        }

        return 1;
    }

    /// <summary>
    /// Skipped while the capacity is 0, meaning the process list was never built.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void _exit_callback()
    {
        if (Module1.be != 0)
            Module1.fd(Module1.bf, Module1.bg);
    }

    /// <summary>
    /// Skipped while the capacity is 0, meaning the appdomain list was never built.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static void _app_exit_callback()
    {
        if (Module1.__exit_list_size_app_domain != 0)
            Module1.fd(Module1.__onexitbegin_app_domain, Module1.__onexitend_app_domain);
    }

    /// <summary>
    /// Handle of the module that defines b.ThisModule; fn resolves tokens against it.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static global::System.ModuleHandle fm()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Reads the pointer's value as a metadata token and resolves it to a method in that module,
    /// returning the method's entry address. For example, a token whose top byte is 0x06 names a
    /// row of the MethodDef table.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]internal static delegate*<void*> fn(delegate*<void*> methodToken)
    {
        System.IntPtr functionPointer;
        System.RuntimeMethodHandle methodHandle;
        System.ModuleHandle moduleHandle = Module1.fm();
        methodHandle = moduleHandle.ResolveMethodHandle((int)(methodToken));
        functionPointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)(functionPointer.ToPointer());
    }

    [global::System.Runtime.CompilerServices.ModuleInitializer()]internal static void fs()
    {
        // Runs when the assembly loads: the module start, with its error message freed at the end.
        b.LanguageSupport languageSupport;
        // The message handle is created before fa so that each stage can record its message. The
        // finally block frees the handle even when fa throws.
        Module1.fb(&languageSupport);
        try
        {
            Module1.fa(&languageSupport);
        }
        finally
        {
            Module1.fc(&languageSupport);
        }
    }
}
