/*
 * Plain data holder: two public string properties, codigoAsesorPk and nombre.
 */
namespace cromo
{
    class ApiAsesor
    {
        public string codigoAsesorPk { get; set; }
        public string nombre { get; set; }
    }
}
