/*
 * Plain data holder: three string properties, codigoTerceroOperacionPk, codigo, nombre.
 */
namespace cromo
{
    class ApiTerceroOperacion
    {
        public string codigoTerceroOperacionPk { get; set; }
        public string codigo { get; set; }
        public string nombre { get; set; }
    }
}
