// Stand-in for the rights answered by the Bellabex.LicenseCheck licence client.
namespace Bellabex.LicenseCheck.Rights
{
    public class LauncherV2Rights
    {
        public bool Success { get; set; }
        public int ErrorNumber { get; set; }
        public RightDetail RightDetail { get; set; }
    }

    public class RightDetail
    {
        public int ProgramLimit { get; set; }
        public int CategoryLimit { get; set; }
    }
}
