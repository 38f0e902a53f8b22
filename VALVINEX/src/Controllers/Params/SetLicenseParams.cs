/*
 * Plain data holder with one settable license key string.
 */
namespace VALVINEX.Controllers.Params
{
    public class SetLicenseParams
    {
         public string LicenseKey { get; set; }
    }
}
