using System;
using System.Drawing;
using System.Windows.Forms;
using Velopack;

namespace cromo
{
    /// <summary>
    /// Runs before the main window opens; Aplicar reports whether an update was installed, and then
    /// the program closes so the new version can start.
    /// </summary>
    internal static class Actualizacion
    {
        public const string Ubicacion = "https://updates.example/cromo/descargas";

        // Revisa si hay una version nueva y, si la hay, la descarga e instala antes de que se
        // muestre la ventana; asi siempre abre con la version al dia y sin tener que reabrir.
        public static bool Aplicar()
        {
            var manager = new UpdateManager(Ubicacion);

            // Si no se instalo con el instalador (por ejemplo, se copio la carpeta), no se
            // actualiza: solo se abre la version actual.
            if (!manager.IsInstalled)
                return false;

            // Any failure while checking, such as no network or the update feed being unreachable,
            // only shows a warning and lets the current version open.
            UpdateInfo version;
            try
            {
                version = manager.CheckForUpdates();
            }
            catch (Exception ex)
            {
                MessageBox.Show("No se pudo revisar si hay una version nueva de Cromo, se abrira la version actual.\n\n" + ex.Message,
                    "Actualizacion", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Si no hay nada nuevo, se continua abriendo esta version.
            if (version == null)
                return false;

            return Instalar(manager, version);
        }

        // Descarga la version nueva mostrando el avance y la instala. Devuelve si se instalo;
        // en ese caso el programa se cierra para abrir la version nueva.
        private static bool Instalar(UpdateManager manager, UpdateInfo version)
        {
            // Read once so the download, install and error texts all show the same version number.
            string nueva = version.TargetFullRelease.Version.ToString();

            var etiqueta = new Label
            {
                Dock = DockStyle.Top,
                Height = 40,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = "Descargando la version " + nueva + "..."
            };

            var barra = new ProgressBar
            {
                Dock = DockStyle.Top,
                Height = 20
            };

            // Read after Application.Run returns. It is set to true before ApplyUpdatesAndRestart
            // because that call restarts the program.
            bool instalada = false;

            var ventana = new Form
            {
                Text = "Actualizando Cromo",
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                ControlBox = false,
                ClientSize = new Size(360, 80),
                Padding = new Padding(12)
            };
            // With Dock Top, the control added last sits on top, so the label appears above the
            // bar.
            ventana.Controls.Add(barra);
            ventana.Controls.Add(etiqueta);

            // The download starts in Shown so the window is already visible. The window has no
            // close button, so only the error path closes it.
            ventana.Shown += async (s, e) =>
            {
                try
                {
                    // Progress<int> is created on the UI thread, so Report updates the bar on that
                    // thread. Values are clamped to 0..100 because a ProgressBar throws if the
                    // value is out of range.
                    IProgress<int> progreso = new Progress<int>(p => barra.Value = Math.Max(0, Math.Min(100, p)));

                    // The download runs on a worker thread so the progress window keeps repainting
                    // while it downloads.
                    await System.Threading.Tasks.Task.Run(() =>
                        manager.DownloadUpdates(version, p => progreso.Report(p)));

                    etiqueta.Text = "Instalando la version " + nueva + "...";
                    instalada = true;
                    manager.ApplyUpdatesAndRestart(version);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ventana, "No se pudo instalar la version " + nueva +
                        ". Intente abrir Cromo de nuevo.\n\n" + ex.Message,
                        "Actualizacion", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // After a failure the window closes, Application.Run returns, and the caller
                    // gets false so the current version keeps opening.
                    instalada = false;
                    ventana.Close();
                }
            };

            // This blocks until the window closes or the program restarts for the update.
            Application.Run(ventana);
            return instalada;
        }

        // La actualizacion reemplaza la carpeta del programa, asi que los valores guardados en los
        // Settings quedan en la otra carpeta y, sin esto, se
        // perderian en cada actualizacion. Se copian los valores guardados y se marca que ya se
        // recuperaron, para que no se sobrescriban despues con los del programa nuevo.
        public static void ConservarConfiguracion()
        {
            cromo.Properties.Settings config = cromo.Properties.Settings.Default;
            // Settings.Default starts with actualizarConfiguracion true in a new install or
            // version, so Upgrade runs once per version.
            if (!config.actualizarConfiguracion)
                return;

            // Upgrade must come before clearing the flag; otherwise the copied values would
            // overwrite it with the previous version's value.
            config.Upgrade();
            config.actualizarConfiguracion = false;
            config.Save();
        }
    }
}
