/*
 * Plain data holder: two string properties, codigoIdentificacionPk and nombre.
 */
namespace cromo
{
    class ApiIdentificacion
    {
        public string codigoIdentificacionPk { get; set; }
        public string nombre { get; set; }
    }

}
