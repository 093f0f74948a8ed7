// Stand-in for the app store's review page (Google Play / App Store): records and prints the page asked.
using System;
using System.Collections.Generic;

public static class StoreReviewService
{
    public static readonly List<string> Pages = new List<string>();

    public static void OpenPage(string appId)
    {
        Pages.Add(appId);
        Console.WriteLine("[review] store page opened for \"" + appId + "\"");
    }
}
