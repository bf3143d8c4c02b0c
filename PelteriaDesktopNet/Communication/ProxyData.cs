namespace Pelteria.Communication
{
    /// <summary>The proxy a request goes through.</summary>
    public class ProxyData
    {
        /// <summary>
        /// host:port. When empty or null, SetProxy keeps the system proxy with these credentials.
        /// </summary>
        public string? Server { get; set; }
        public string? UserName { get; set; }
        public string? Password { get; set; }
        public string? Domain { get; set; }
        public bool UseSystemSettings { get; set; }
        public bool UseDefaultCredentials { get; set; }
        public bool UseNetworkCredentials { get; set; }
    }
}
