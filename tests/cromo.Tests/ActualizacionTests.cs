/*
 * Checks update handling: that Actualizacion.Aplicar returns false in a test process once
 * Velopack's startup hook has run, and that ConservarConfiguracion acts on the saved
 * actualizarConfiguracion flag only while that flag is true.
 */
using Velopack;
using Xunit;

namespace cromo.Tests
{
    public class ActualizacionTests
    {
        [Fact]
        public void Aplicar_CopiaNoInstalada_AbreLaVentana()
        {
            VelopackApp.Build().Run();
            Assert.False(Actualizacion.Aplicar());
        }

        [Fact]
        public void ConservarConfiguracion_SoloUnaVezPorVersion()
        {
            var config = cromo.Properties.Settings.Default;
            config.actualizarConfiguracion = true;
            config.Save();

            // Starting from a saved true, the call must leave false in storage, as the reload
            // shows.
            Actualizacion.ConservarConfiguracion();
            config.Reload();
            Assert.False(config.actualizarConfiguracion);

            // With the flag already false nothing is saved: the stored true stays.
            config.actualizarConfiguracion = true;
            config.Save();
            config.actualizarConfiguracion = false;
            Actualizacion.ConservarConfiguracion();
            config.Reload();
            Assert.True(config.actualizarConfiguracion);
        }
    }
}
