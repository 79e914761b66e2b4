using System;
using System.Windows.Forms;
using Velopack;

namespace cromo
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            // Velopack's installer and updater start the exe with hook arguments; this handles them.
            VelopackApp.Build().Run();
            Application.EnableVisualStyles();
            Actualizacion.ConservarConfiguracion();
            // When an update was installed the program restarts in the new version.
            if (Actualizacion.Aplicar())
                return;
            // There is no main window class yet; an empty window stands for it.
            Application.Run(new Form { Text = "Cromo" });
        }
    }
}
