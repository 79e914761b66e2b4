/*
 * Drives ApiControlador's HTTP helpers against a local ServidorPrueba, checking the body, headers
 * and result each one sends and how each reacts to error statuses. Every assertion on Cuerpo or
 * Encabezados reads the most recent request the server saw, so each check follows the call it
 * belongs to. The last test sets the shared static Fluor.EmpresaActual and resets it in a finally
 * block, so later tests start with no active company.
 */
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace cromo.Tests
{
    public class ApiControladorTests
    {
        [Fact]
        public void ApiPostPlain_EnviaJsonYDevuelveRespuesta()
        {
            using (var servidor = new ServidorPrueba { Respuesta = Encoding.UTF8.GetBytes("{\"ok\":true}") })
            {
                Assert.Equal("{\"ok\":true}", ApiControlador.ApiPostPlain(servidor.Url, "{\"a\":1}"));
                Assert.Equal("{\"a\":1}", Encoding.UTF8.GetString(servidor.Cuerpo));
                Assert.Equal("application/json", servidor.Encabezados["Content-Type"]);

                // A body made only of spaces is not sent, so the server records zero bytes.
                ApiControlador.ApiPostPlain(servidor.Url, "   ");
                Assert.Empty(servidor.Cuerpo);
            }
        }

        [Fact]
        public void ApiPostPlain_ErrorDevuelveVacio()
        {
            using (var servidor = new ServidorPrueba { Estado = 500, Respuesta = Encoding.UTF8.GetBytes("fallo") })
            {
                // On status 500, ApiPostPlain returns an empty string instead of throwing or
                // passing the error text through.
                Assert.Equal("", ApiControlador.ApiPostPlain(servidor.Url, "{}"));
            }
        }

        [Fact]
        public void ApiGetWithToken_EnviaTokenYLeeUtf8()
        {
            using (var servidor = new ServidorPrueba { Respuesta = Encoding.UTF8.GetBytes("Año") })
            {
                // The ñ survives the round trip only if the response is decoded as UTF-8.
                Assert.Equal("Año", ApiControlador.ApiGetWithToken(servidor.Url, "t1"));
                Assert.Equal("Bearer t1", servidor.Encabezados["Authorization"]);

                servidor.Estado = 404;
                // Unlike ApiPostPlain, this method surfaces a 404 as a WebException.
                Assert.Throws<WebException>(() => ApiControlador.ApiGetWithToken(servidor.Url, "t1"));
            }
        }

        [Fact]
        public void ApiGetBytesWithToken_DevuelveLosBytes()
        {
            var bytes = new byte[] { 0, 255, 10, 65 };
            using (var servidor = new ServidorPrueba { Respuesta = bytes })
            {
                // Byte 255 is not valid UTF-8, so equality shows the payload comes back undecoded.
                Assert.Equal(bytes, ApiControlador.ApiGetBytesWithToken(servidor.Url, "t2"));
                Assert.Equal("Bearer t2", servidor.Encabezados["Authorization"]);
            }
        }

        [Fact]
        public void ApiPostWithToken_EnviaJsonYTokenY401Lanza()
        {
            using (var servidor = new ServidorPrueba { Respuesta = Encoding.UTF8.GetBytes("listo") })
            {
                Assert.Equal("listo", ApiControlador.ApiPostWithToken(servidor.Url, "{\"b\":2}", "t3"));
                Assert.Equal("{\"b\":2}", Encoding.UTF8.GetString(servidor.Cuerpo));
                Assert.Equal("Bearer t3", servidor.Encabezados["Authorization"]);

                servidor.Estado = 401;
                // The test checks only that some exception is thrown on 401, not its type.
                Assert.ThrowsAny<Exception>(() => ApiControlador.ApiPostWithToken(servidor.Url, "{}", "t3"));
            }
        }

        [Fact]
        public void Peticion_LlevaVersionYEmpresaActiva()
        {
            using (var servidor = new ServidorPrueba())
            {
                try
                {
                    Fluor.EmpresaActual = new Empresa { TenantId = 42 };
                    ApiControlador.ApiGetWithToken(servidor.Url, "t");
                    Assert.Equal(Application.ProductVersion, servidor.Encabezados["X-Client-Version"]);
                    Assert.Equal("Cromo/" + Application.ProductVersion, servidor.Encabezados["User-Agent"]);
                    // With a company set, its TenantId goes out as X-Tenant-ID alongside the
                    // version headers.
                    Assert.Equal("42", servidor.Encabezados["X-Tenant-ID"]);

                    Fluor.EmpresaActual = null;
                    ApiControlador.ApiGetWithToken(servidor.Url, "t");
                    // With no active company, the header is left off entirely rather than sent
                    // empty.
                    Assert.Null(servidor.Encabezados["X-Tenant-ID"]);
                }
                finally
                {
                    Fluor.EmpresaActual = null;
                }
            }
        }
    }
}
