// Stand-in for Mastercam: dialogs, files and modeless forms (Mastercam.IO and Mastercam.Support.UI).
using Mastercam.App.Exceptions;
using Mastercam.IO.Types;
using System;
using System.IO;
using System.Windows.Forms;

namespace Mastercam.IO
{
    /// <summary>
    /// The host's message dialogs, shown as message boxes.
    /// </summary>
    public static class DialogManager
    {
        public static void OK(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK);
        }

        public static void Error(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void Exception(MastercamException exception)
        {
            MessageBox.Show(exception.Message, "Mastercam", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogReturnType YesNo(string message, string title)
        {
            return ToDialogReturnType(MessageBox.Show(message, title, MessageBoxButtons.YesNo));
        }

        public static DialogReturnType YesNoCancel(string message, string title)
        {
            return ToDialogReturnType(MessageBox.Show(message, title, MessageBoxButtons.YesNoCancel));
        }

        /// <summary>
        /// The stand-in has no tool manager.
        /// </summary>
        public static void RunToolManager()
        {
            Console.WriteLine("The Mastercam stand-in has no tool manager.");
        }

        private static DialogReturnType ToDialogReturnType(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Yes: return DialogReturnType.Yes;
                case DialogResult.No: return DialogReturnType.No;
                default: return DialogReturnType.Cancel;
            }
        }
    }

    /// <summary>
    /// The host's drawing file.
    /// </summary>
    public static class FileManager
    {
        /// <summary>
        /// Path of the drawing that Open opened, null while none is open.
        /// </summary>
        internal static string CurrentDrawing { get; private set; }

        /// <summary>
        /// The stand-in has no open drawing to save.
        /// </summary>
        public static bool Save()
        {
            return true;
        }

        public static bool Open(bool merge, string path, bool showDialog)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            CurrentDrawing = path;
            return true;
        }
    }
}

namespace Mastercam.IO.Types
{
    /// <summary>
    /// The answer of a dialog.
    /// </summary>
    public enum DialogReturnType
    {
        Yes,
        No,
        Cancel,
        Overwrite
    }
}

namespace Mastercam.Support.UI
{
    /// <summary>
    /// Passes the host's keyboard tabs to a modeless form; the stand-in only keeps the form.
    /// </summary>
    public class ModelessDialogTabsHandler
    {
        private readonly Form form;

        public ModelessDialogTabsHandler(Form form)
        {
            this.form = form;
        }
    }
}
