// Registers a user with a PrivateWS server, logs in, searches and lists recent models.
// Usage: ContentCentralExample.exe URL [search term]

using System;
using ContentCentralWS;

/// <summary>
/// Walks a PrivateWS server, given by URL in args[0], through one session: it registers the user
/// example, logs it in, then passes the returned session id to a search for args[1] (bolt when
/// absent) and to a request for the three most recent models, printing each reply.
/// </summary>
class Program
{
    static void Main(string[] args)
    {
        PrivateWS loService = new PrivateWS();
        loService.Url = args[0];
        string lsTerm = args.Length > 1 ? args[1] : "bolt";

        string lsMessage = loService.UserRegister("example", "secret", "", "", "Ada", "Example", "", "", "", "", "", "", "", "", "", "", "", "", "",
            "example@example.org", "", "", "", "", 0, "");
        // An empty reply counts as registered; any other text is printed as it stands, and the run
        // goes on to log in either way.
        Console.WriteLine("UserRegister: " + (lsMessage.Length == 0 ? "registered" : lsMessage));

        string lsSessionId = loService.UserLogin("example", "secret", "", "").SessionId;
        Console.WriteLine("UserLogin: session " + lsSessionId);

        ISearchResults loResults = loService.SearchAcrossCatalogs(lsSessionId, lsTerm, 100, 10, 1, eLanguage.English, 0, false);
        Console.WriteLine("SearchAcrossCatalogs '" + lsTerm + "': " + loResults.TotalCount + " found");
        foreach (ISearchItem loItem in loResults.Items)
        {
            Console.WriteLine("  " + loItem.ModelId + " " + loItem.Name + " (catalog " + loItem.CatalogId + ")");
        }

        Console.WriteLine("GetRecentModels 3:");
        foreach (ISearchItem loItem in loService.GetRecentModels(lsSessionId, 3, eLanguage.English))
        {
            Console.WriteLine("  " + loItem.Added.ToUniversalTime().ToString("yyyy-MM-dd") + " " + loItem.Name);
        }
    }
}
