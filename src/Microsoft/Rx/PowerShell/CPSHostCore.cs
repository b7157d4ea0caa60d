using System.Runtime.InteropServices;

namespace Microsoft.Rx.PowerShell
{
    // The state of one host core; on 64-bit this order puts tv at byte 2092, where cn reads it.
    [StructLayout(LayoutKind.Sequential)]
    unsafe struct CPSHostCore
    {
        internal i tn;
        internal i tr;
        internal bool me;
        internal bool mr;
        internal bool ms;
        internal e mf;
        internal d mh;
        internal f mk;
        internal e mo;
        internal int mg;
        internal uint tv;
        internal g mp;
        internal h mq;
        internal delegate*<CPSHostCore*, void> mt;
    }
}
