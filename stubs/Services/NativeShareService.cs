// Stand-in for the native share sheet (Android share intent / iOS activity view): records and prints what it is asked.
using System;
using System.Collections.Generic;

public static class NativeShareService
{
    public class Request
    {
        public string Title;
        public string Text;
        public string Link;
        public string ImagePath;
    }

    public static readonly List<Request> Requests = new List<Request>();

    public static void Share(string title, string text, string link, string imagePath)
    {
        Requests.Add(new Request { Title = title, Text = text, Link = link, ImagePath = imagePath });
        Console.WriteLine("[share] title=\"" + title + "\" text=\"" + text + "\" link=\"" + link + "\" image=\"" + imagePath + "\"");
    }
}
