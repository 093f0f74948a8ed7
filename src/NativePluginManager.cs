/*
 * Static wrappers over platform services for the app's store page and the share sheet; sharing
 * takes Android intent extras as overrides.
 */
using System.Collections.Generic;

public static class NativePluginManager
{
    private const string subjectExtra = "android.intent.extra.SUBJECT";
    private const string textExtra = "android.intent.extra.TEXT";

    public static void OpenReviewPage(string appId)
    {
        StoreReviewService.OpenPage(appId);
    }

    public static void ShowShareDialog(string title, string message, string link, string imagePath, Dictionary<string, string> extras)
    {
        // Android subject and text extras, when present, replace the title and message arguments.
        if (extras.ContainsKey(subjectExtra))
        {
            title = extras[subjectExtra];
        }
        if (extras.ContainsKey(textExtra))
        {
            message = extras[textExtra];
        }

        if (imagePath.StartsWith("file://"))
        {
            imagePath = imagePath.Substring("file://".Length);
        }

        NativeShareService.Share(title, message, link, imagePath);
    }
}
