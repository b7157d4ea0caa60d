using System;
using System.Globalization;
using System.Management.Automation.Host;
using System.Threading;

namespace Microsoft.Rx.PowerShell
{
    // The host object of a runspace; it has no console, so UI is null.
    class PSHostImpl : PSHost
    {
        readonly Guid m_instanceId = Guid.NewGuid();

        public override string Name
        {
            get { return "PSHostImpl"; }
        }
        public override Version Version
        {
            get { return typeof(PSHostImpl).Assembly.GetName().Version; }
        }
        public override Guid InstanceId
        {
            get { return m_instanceId; }
        }
        public override PSHostUserInterface UI
        {
            get { return null; }
        }
        public override CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentCulture; }
        }
        public override CultureInfo CurrentUICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }
        public override void SetShouldExit(int exitCode)
        {
            // The native caller owns the process, so a script's exit does not end it.
        }
        public override void EnterNestedPrompt()
        {
            throw new NotSupportedException("Nested prompts are not supported.");
        }
        public override void ExitNestedPrompt()
        {
            throw new NotSupportedException("Nested prompts are not supported.");
        }
        public override void NotifyBeginApplication()
        {
            // Nothing to save: the host has no console of its own.
        }
        public override void NotifyEndApplication()
        {
            // Nothing to restore: the host has no console of its own.
        }
    }
}
