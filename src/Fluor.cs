namespace cromo
{
    /// <summary>
    /// Holds the active company; while it is null, requests to Cromo Web carry no X-Tenant-ID.
    /// </summary>
    internal static class Fluor
    {
        public static Empresa EmpresaActual { get; set; }
    }
}
