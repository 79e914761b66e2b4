/*
 * Plain data holder: two public string properties, codigoEmpaquePk and nombre.
 */
namespace cromo
{
    class ApiEmpaque
    {
        public string codigoEmpaquePk { get; set; }
        public string nombre { get; set; }
    }

}
