namespace cromo
{
    /// <summary>
    /// A company of Cromo Web; its TenantId goes in the X-Tenant-ID header.
    /// </summary>
    internal class Empresa
    {
        public int TenantId { get; set; }
    }
}
