/*
 * Plain data holder: two public string properties, codigoProductoPk and nombre.
 */
namespace cromo
{
    class ApiProducto
    {
        public string codigoProductoPk { get; set; }
        public string nombre { get; set; }
    }

}
