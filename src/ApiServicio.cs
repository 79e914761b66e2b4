/*
 * Plain data holder: two public string properties, codigoServicioPk and nombre.
 */
namespace cromo
{
    class ApiServicio
    {
        public string codigoServicioPk { get; set; }
        public string nombre { get; set; }
    }

}
