// Stand-in for the studio's Firebase analytics package (HyperCasual.AnalyticFirebase): SettingsView imports it and calls nothing of it, so only the namespace's entry class is here.
namespace HyperCasual.AnalyticFirebase
{
    public static class FirebaseAnalytics
    {
    }
}
