// Stand-in for the Bellabex.LicenseCheck licence client: what a screen that manages the licence does.
namespace Bellabex.LicenseCheck.Models
{
    public interface ILicenseManagement
    {
        void SubscribeLicense(string licenseKey);
        void UnSubscribeLicense();
        void CheckLicense();
    }
}
