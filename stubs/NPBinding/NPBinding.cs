// Stand-in for the native plug-in's app-store review service (NPBinding.Utility.RateMyApp): plain. It
// shows no prompt; it records and prints that one was asked for.
using System;
using System.Collections.Generic;

public static class NPBinding
{
    public static NPUtility Utility { get; } = new NPUtility();
}

public class NPUtility
{
    public RateMyApp RateMyApp { get; } = new RateMyApp();
}

public class RateMyApp
{
    public List<string> Requests { get; } = new List<string>();

    /// <summary>The store decides whether the prompt shows; this stand-in only records the request.</summary>
    public void AskForReview() => Record("review prompt asked for");

    public void AskForReviewNow() => Record("review prompt asked for now");

    private void Record(string request)
    {
        Console.WriteLine("[RateMyApp] " + request);
        Requests.Add(request);
    }
}
