/*
 * Tenant certificate data: code, names, edition, register type, host and three RSA string fields.
 * It does not derive from DtoEntityBase, so it cannot be DtoEntityListResponse's T.
 */
namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class TenantCertificate
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public byte ProductEdition { get; set; }
        public short RegisterType { get; set; }
        /// <summary>
        /// Nullable, so null can stand apart from false.
        /// </summary>
        public bool? IsActivated { get; set; }
        public bool? IsInitialized { get; set; }
        public string HostName { get; set; }
        public string RsaModN { get; set; }
        public string RsaPubKey { get; set; }
        public string RsaRriKey { get; set; }
    }
}
