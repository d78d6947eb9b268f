// Stand-in for Mastercam: the NET-Hook application types (Mastercam.App and its namespaces).
using Mastercam.App.Types;
using System;
using System.Windows.Forms;

namespace Mastercam.App
{
    /// <summary>
    /// Base of every NET-Hook add-in; the host creates the add-in's subclass and calls its entry points.
    /// </summary>
    public abstract class NetHook3App
    {
        /// <summary>
        /// Called when the user starts the add-in.
        /// </summary>
        public abstract MCamReturn Run(int param);
    }

    /// <summary>
    /// The host's events; the stand-in raises none.
    /// </summary>
    public static class MCamEvents
    {
    }
}

namespace Mastercam.App.Types
{
    /// <summary>
    /// What an entry point hands back to the host.
    /// </summary>
    public enum MCamReturn
    {
        NoErrors,
        ErrorsOccurred,
        Cancel
    }
}

namespace Mastercam.App.Exceptions
{
    /// <summary>
    /// An error reported to the host.
    /// </summary>
    public class MastercamException : Exception
    {
        public MastercamException(string message) : base(message)
        {
        }
    }
}

namespace Mastercam.App.Derived
{
    /// <summary>
    /// The host's main window.
    /// </summary>
    public static class MastercamWindow
    {
        /// <summary>
        /// The stand-in host has no main window, so the handle is zero.
        /// </summary>
        public static IWin32Window GetHandle()
        {
            return new NativeWindow();
        }
    }
}
