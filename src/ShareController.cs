/*
 * Runs two screenshot-based sharing flows, one for the best score and one for a character card,
 * and allows one flow at a time. Each flow shows its root object, subscribes a one-shot handler to
 * a screenshot component's complete event and requests the screenshot. The handler removes itself,
 * clears the busy flag and hides the root. For the best score it then opens the native share
 * dialog through ShareContent; for the character card it hands the image path and texture to the
 * caller.
 */
using UnityEngine;

public class ShareController : Singleton<ShareController>
{
    [SerializeField] private Texture2D textureForSharing;
    [SerializeField] private ShareContent shareContent;
    [SerializeField] private GameObject shareRoot;
    [SerializeField] private SharePlayerDeathContent sharePlayerDeathContent;
    [SerializeField] private GameObject shareCharacterRoot;

    /// <summary>
    /// Set when a flow starts and cleared only in its completion handler; any share request made in
    /// between returns without effect.
    /// </summary>
    private bool shareStarted;

    private System.Action<string> shareAction;
    private System.Action<string, Texture2D> shareCharacterAction;

    private void Start()
    {
        shareRoot.SetActive(false);
        shareCharacterRoot.SetActive(false);
    }

    public void ShareBestScore(string title, string message, int characterId = -1)
    {
        if (shareStarted)
        {
            return;
        }
        shareStarted = true;
        shareRoot.SetActive(true);

        // Kept in a field so the handler can unsubscribe itself, which makes it run once per
        // request.
        shareAction = delegate (string destination)
        {
            //remove
            shareContent.complete -= shareAction;
            ShareContent(title, message, destination);
            shareStarted = false;
            shareRoot.SetActive(false);
        };
        //add
        shareContent.complete += shareAction;
        shareContent.TakeScreenShot(characterId);
    }


    private void ShareContent(string title, string message, string destination)
    {
        // In the editor, nothing is shared.
        if (!Application.isEditor)
        {
            // The settings share link is appended to the message and also passed to the dialog
            // separately.
            var link = SettingsManager.Instance.settings.shareLink;
            message = message + " " + link;

            System.Collections.Generic.Dictionary<string, string> extras = new System.Collections.Generic.Dictionary<string, string>();
            extras.Add("android.intent.extra.SUBJECT", title);
            extras.Add("android.intent.extra.TEXT", message);

            // The screenshot path is turned into a file URI for the native dialog.
            destination = "file://" + destination;

            NativePluginManager.ShowShareDialog("", "", link, destination, extras);
        }
    }

    /// <summary>
    /// Unlike ShareBestScore, this flow shares nothing itself; it hides its root and then passes
    /// the screenshot path and texture to setTexture.
    /// </summary>
    public void ShareCharacterScore(string title, string message, Callback<string, Texture2D> setTexture)
    {
        if (shareStarted)
        {
            return;
        }
        shareStarted = true;
        shareCharacterRoot.SetActive(true);
        shareCharacterAction = delegate (string destination, Texture2D polaroidTexture2D)
        {
            //remove
            sharePlayerDeathContent.complete -= shareCharacterAction;
            shareStarted = false;
            shareCharacterRoot.SetActive(false);
            setTexture(destination, polaroidTexture2D);
        };
        //add
        sharePlayerDeathContent.complete += shareCharacterAction;
        sharePlayerDeathContent.TakeScreenShot();
    }

    public void ShareContentGameView(string title, string message, string destination)
    {
        ShareContent(title, message, destination);
    }
}
