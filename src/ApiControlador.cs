/*
 * Sends HTTP requests with optional JSON bodies and bearer tokens, and returns the response body
 * as text or bytes. Every method first builds its request through CrearPeticion, which adds the
 * version headers and, when Fluor.EmpresaActual is set, a tenant header. ApiPostPlain catches
 * every failure and returns an empty string. The token methods let request exceptions reach the
 * caller. No state is kept between calls.
 */
using System;
using System.Net;
using System.IO;
using System.Windows.Forms;

namespace cromo
{
    public class ApiControlador
    {
        // Toda peticion a Cromo Web va a nombre de la empresa activa mediante este encabezado.
        private static HttpWebRequest CrearPeticion(string url)
        {
            // The cast to HttpWebRequest only works for http or https URLs; any other scheme
            // throws InvalidCastException.
            var request = (HttpWebRequest)WebRequest.Create(url);
            // Both the custom header and the user agent carry Application.ProductVersion, so every
            // request from this class reports the same client version.
            request.Headers.Add("X-Client-Version", Application.ProductVersion);
            request.UserAgent = "Cromo/" + Application.ProductVersion;
            // When Fluor.EmpresaActual is null, the tenant header is left off rather than
            // throwing.
            if (Fluor.EmpresaActual != null)
                request.Headers.Add("X-Tenant-ID", Fluor.EmpresaActual.TenantId.ToString());
            return request;
        }

        /// <summary>
        /// Posts JSON without authorization. HttpWebRequest raises non-2xx statuses as
        /// WebException, so those end in the catch along with network errors. Callers therefore get
        /// "" for both failure and an empty body.
        /// </summary>
        public static string ApiPostPlain(string url, string jsonParametros)
        {

            try
            {
                var httpRequest = CrearPeticion(url);
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/json";
                httpRequest.Accept = "application/json";
                // A null or whitespace-only body never opens the request stream, so the POST goes
                // out with no content.
                if (!string.IsNullOrWhiteSpace(jsonParametros))
                {
                    using (var sw = new StreamWriter(httpRequest.GetRequestStream()))
                    {
                        sw.Write(jsonParametros);
                        sw.Flush();
                        sw.Close();
                    }
                }
                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var responseStream = httpResponse.GetResponseStream())
                {
                    // A missing response stream is reported the same way as an empty body.
                    if (responseStream == null) return "";
                    using (var streamReader = new StreamReader(responseStream))
                    {
                        // StreamReader without an encoding reads UTF-8 unless a byte order mark
                        // says otherwise.
                        return streamReader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        // Hace un GET a la url indicada adjuntando la cabecera Authorization: Bearer <token>
        // y devuelve el contenido como string UTF-8. Lanza excepción si la respuesta no es 2xx.
        public static string ApiGetWithToken(string url, string token)
        {
            var httpRequest = CrearPeticion(url);
            httpRequest.Method = "GET";
            httpRequest.Accept = "application/json";
            // A null token still produces the header value "Bearer " with nothing after it.
            httpRequest.Headers.Add("Authorization", "Bearer " + token);
            using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            using (var streamReader = new StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.UTF8))
                return streamReader.ReadToEnd();
        }

        // GET binario con token.
        public static byte[] ApiGetBytesWithToken(string url, string token)
        {
            // No Accept header is set, so any content type is accepted.
            var httpRequest = CrearPeticion(url);
            httpRequest.Method = "GET";
            httpRequest.Headers.Add("Authorization", "Bearer " + token);
            using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            using (var responseStream = httpResponse.GetResponseStream())
            using (var ms = new MemoryStream())
            {
                // The whole body is buffered in memory before returning, so memory use grows with
                // the response size.
                responseStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Same steps as ApiPostPlain plus the bearer header, but with no catch, so network and
        /// HTTP errors propagate.
        /// </summary>
        public static string ApiPostWithToken(string url, string jsonParametros, string token)
        {
            var httpRequest = CrearPeticion(url);
            httpRequest.Method = "POST";
            httpRequest.ContentType = "application/json";
            httpRequest.Accept = "application/json";
            httpRequest.Headers.Add("Authorization", "Bearer " + token);
            if (!string.IsNullOrWhiteSpace(jsonParametros))
            {
                using (var sw = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    sw.Write(jsonParametros);
                    sw.Flush();
                    sw.Close();
                }
            }
            using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                    throw new UnauthorizedAccessException("Token inválido o expirado");
                using (var responseStream = httpResponse.GetResponseStream())
                {
                    // A missing stream gives "" instead of an exception.
                    if (responseStream == null) return "";
                    using (var streamReader = new StreamReader(responseStream))
                    {
                        return streamReader.ReadToEnd();
                    }
                }
            }
        }
    }
}
