// Stand-in for Mastercam: the host, which loads a NET-Hook add-in and calls one of its entry points.
using Mastercam.App;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Mastercam
{
    /// <summary>
    /// Starts an add-in the way Mastercam does when the user picks one of its commands.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// args[0] is the add-in dll, args[1] the name of its entry point (Run when absent).
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            string entryPoint = args.Length > 1 ? args[1] : "Run";
            Assembly addIn = Assembly.LoadFrom(args[0]);
            Type hookType = addIn.GetExportedTypes().First(t => t.IsSubclassOf(typeof(NetHook3App)) && !t.IsAbstract);
            object hook = Activator.CreateInstance(hookType);
            object result = hookType.GetMethod(entryPoint).Invoke(hook, new object[] { 0 });
            Console.WriteLine($"{entryPoint}: {result}");

            // A modeless form that the entry point left open keeps the host running until it closes.
            Form openForm = Application.OpenForms.Cast<Form>().FirstOrDefault();
            if (openForm != null)
            {
                Application.Run(openForm);
            }
        }
    }
}
