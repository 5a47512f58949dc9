// Stand-in of the Fyber ad plugin (FyberPlugin): only the ad status that AdManager reports.
namespace FyberPlugin
{
    public enum AdStatus
    {
        Ok
    }
}
