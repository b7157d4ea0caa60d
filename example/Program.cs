// Plays the native caller's part: makes a host core, runs a command (or, with --file PATH, a
// script), prints each result and the errors, and frees the core.
using System;
using System.Runtime.InteropServices;
using Microsoft.Rx.PowerShell;

unsafe
{
    bool isFile = args.Length > 0 && args[0] == "--file";
    if (args.Length == 0 || (isFile && args.Length < 2))
    {
        Console.Error.WriteLine("usage: example COMMAND | example --file PATH");
        return 2;
    }

    CPSHostCore* s = (CPSHostCore*)NativeMemory.Alloc((nuint)sizeof(CPSHostCore));
    Module1.bl(s);
    IntPtr text = Marshal.StringToCoTaskMemUTF8(isFile ? args[1] : args[0]);
    int result = isFile ? Module1.ci(s, (sbyte*)text) : Module1.ch(s, (sbyte*)text);
    Marshal.FreeCoTaskMem(text);

    for (int index = 0; index < Module1.bv(s); index++)
    {
        Module1.bt(s, index);
        CPSObject item = (CPSObject)Module1.dh(&s->mh)[Module1.bs(s)];
        Console.WriteLine($"[{index}] {item.GetBaseType()} {item.GetValue()}");
        for (int property = 0; property < Module1.bw(s); property++)
        {
            CPSProperty p = item.GetProperty(property);
            Console.WriteLine($"    {p.GetName()} ({p.GetDataType()}) = {(Module1.ca(s, property) ? "null" : p.GetValue())}");
        }
    }

    Console.WriteLine($"result: {result}");
    if (result != 0 || Module1.cn(s) != 0)
        Console.WriteLine($"errors: {Module1.cn(s)}; last error: {new string(Module1.cm(s))}");
    Module1.bm(s);
    NativeMemory.Free(s);
    return result;
}
