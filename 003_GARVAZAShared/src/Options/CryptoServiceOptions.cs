/*
 * Key and IV settings, configured through AddCryptoService.
 */
namespace GARVAZA.Shared.Options
{
    public class CryptoServiceOptions
    {
        public string? AesKey { get; set; }
        public string? AesIv { get; set; }
    }
}
