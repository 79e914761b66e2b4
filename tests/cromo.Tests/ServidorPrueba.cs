/*
 * Serves HTTP on a free loopback port for the ApiControlador tests. A background loop answers
 * requests one at a time, and each request replaces Encabezados and Cuerpo, so only the latest one
 * is visible. Estado and Respuesta are read as each reply is written, so a test may change them
 * between calls.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace cromo.Tests
{
    /// <summary>
    /// Test helper standing in for Cromo Web on 127.0.0.1: records what each request carried and
    /// answers with the status and body that the test sets.
    /// </summary>
    internal sealed class ServidorPrueba : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public string Url { get; }
        public int Estado { get; set; } = 200;
        public byte[] Respuesta { get; set; } = new byte[0];
        public NameValueCollection Encabezados { get; private set; }
        public byte[] Cuerpo { get; private set; }

        public ServidorPrueba()
        {
            // An HttpListener prefix must end with a trailing slash.
            Url = "http://127.0.0.1:" + PuertoLibre() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(() => Atender());
        }

        private static int PuertoLibre()
        {
            // Port 0 makes the OS choose an unused port, which is read back and then released so
            // HttpListener can take it.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int puerto = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return puerto;
        }

        private void Atender()
        {
            while (listener.IsListening)
            {
                HttpListenerContext contexto;
                try
                {
                    contexto = listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once Dispose has closed the listener, and returning here
                    // is how the loop ends.
                    return;
                }
                Encabezados = contexto.Request.Headers;
                using (var ms = new MemoryStream())
                {
                    contexto.Request.InputStream.CopyTo(ms);
                    Cuerpo = ms.ToArray();
                }
                contexto.Response.StatusCode = Estado;
                contexto.Response.OutputStream.Write(Respuesta, 0, Respuesta.Length);
                contexto.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
