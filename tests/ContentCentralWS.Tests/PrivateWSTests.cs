/*
 * Runs a PrivateWS SOAP client against an in-process PrivateWSServer on a loopback HTTP port, and
 * xunit's class fixture shares one server across all tests in the class. Server state persists
 * between tests, so each test registers its own user name to avoid colliding with the others. The
 * Register and Session helpers create a user whose password is "pw-" plus the name, then log in
 * for a session id. That id is passed to the catalog, search, survey and usage calls. The tests
 * cover the synchronous, Begin/End and event-based call forms, and SOAP faults.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using ContentCentralWS;
using ContentWS;
using Xunit;

/// <summary>
/// Starts the stand-in server once, on a free loopback port, for all the tests of the class.
/// </summary>
public class ServerFixture
{
    /// <summary>
    /// Public so the usage test can read what the server recorded.
    /// </summary>
    public readonly PrivateWSServer Server = new PrivateWSServer();
    public readonly string Url;

    public ServerFixture()
    {
        // Binding to port 0 lets the OS pick a free port; the probe is stopped so the HttpListener
        // can bind that number.
        TcpListener loProbe = new TcpListener(IPAddress.Loopback, 0);
        loProbe.Start();
        int liPort = ((IPEndPoint)loProbe.LocalEndpoint).Port;
        loProbe.Stop();

        // Listen runs on the constructor thread, so the port already accepts requests before any
        // test starts; Serve loops on a background thread, which does not keep the test process
        // alive.
        HttpListener loListener = PrivateWSServer.Listen("127.0.0.1", liPort);
        new Thread(() => Server.Serve(loListener)) { IsBackground = true }.Start();
        Url = "http://127.0.0.1:" + liPort + "/ContentWS/PrivateWS.asmx";
    }
}

public class PrivateWSTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture moFixture;
    private readonly PrivateWS moService;

    /// <summary>
    /// xunit passes the same fixture to every test instance, but each test gets its own client, so
    /// event handlers added in one test do not reach another.
    /// </summary>
    public PrivateWSTests(ServerFixture fixture)
    {
        moFixture = fixture;
        moService = new PrivateWS { Url = fixture.Url };
    }

    /// <summary>
    /// Only the name, password, the twentieth argument (email) and contactMe carry values; the
    /// other arguments are empty. The result is an empty string on success and a message otherwise.
    /// </summary>
    private string Register(string name, string email = "", int contactMe = 0)
    {
        return moService.UserRegister(name, "pw-" + name, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
            email, "", "", "", "", contactMe, "");
    }

    /// <summary>
    /// If the name is already registered, Register's error text is ignored and the login still
    /// succeeds.
    /// </summary>
    private string Session(string name)
    {
        Register(name);
        return moService.UserLogin(name, "pw-" + name, "", "").SessionId;
    }

    [Fact]
    public void SignIn()
    {
        Assert.Equal("", Register("signin"));
        // A second registration under the same name, or one with an empty name, returns a
        // non-empty message.
        Assert.NotEqual("", Register("signin"));
        Assert.NotEqual("", Register(""));

        string lsMaster = moService.MasterLogin("signin", "pw-signin", "enduser");
        string lsUser = moService.UserLogin("signin", "pw-signin", "", "").SessionId;
        Assert.False(string.IsNullOrEmpty(lsMaster));
        // Master and user logins issue distinct sessions, and the user session is accepted by
        // catalog calls.
        Assert.NotEqual(lsMaster, lsUser);
        Assert.NotEmpty(moService.GetLiveCatalog(lsUser, eLanguage.English, "", false));
        // Passwords and sessions leave the default address encrypted.
        Assert.StartsWith("https://", new PrivateWS().Url);
    }

    [Fact]
    public void AccountChanges()
    {
        Register("account", "old@example.org", 1);

        // Each expected result depends on the state the previous call left, so these calls must
        // stay in this order.
        Assert.False(moService.UserConfirmation("account", false, true, "", ""));
        Assert.True(moService.UserConfirmation("account", true, true, "", ""));
        Assert.True(moService.UserConfirmation("account", false, false, "", ""));

        Assert.True(moService.UserSetContactBySupplier("account", false, false, "", ""));
        Assert.False(moService.UserSetContactBySupplier("account", true, false, "", ""));

        // The second change fails because the old address no longer exists; the third restores it.
        Assert.True(moService.UserEmailChange("old@example.org", "new@example.org", "", ""));
        Assert.False(moService.UserEmailChange("old@example.org", "other@example.org", "", ""));
        Assert.True(moService.UserEmailChange("new@example.org", "old@example.org", "", ""));

        Assert.True(moService.UserSendPasswdReminder("account", "", "", "", "", "", "", ""));
        Assert.False(moService.UserSendPasswdReminder("nobody", "", "", "", "", "", "", ""));
    }

    [Fact]
    public void CatalogBrowsing()
    {
        string lsSession = Session("browse");

        ILiveCatalog[] laCatalogs = moService.GetLiveCatalog(lsSession, eLanguage.English, "", false);
        Assert.Equal(new[] { "Fasteners", "Bearings", "Motors" }, laCatalogs.Select(c => c.Name));

        ISupplierCategoryList[] laCategories = moService.GetSupplierCategories(lsSession, "", 3, eLanguage.English);
        Assert.Equal(new[] { 31, 32 }, laCategories.Select(c => c.CategoryId));

        ISupplierCategory loCategory = moService.GetSupplierCategory(lsSession, "", 12, 1, eLanguage.English);
        Assert.Equal("Nuts", loCategory.Name);
        Assert.Equal(1, loCategory.CatalogId);
        // Category 12 belongs to catalog 1, so asking for it under catalog 2 returns null.
        Assert.Null(moService.GetSupplierCategory(lsSession, "", 12, 2, eLanguage.English));

        Assert.Equal("Office catalog view", moService.GetSupplierDisplaySettings(lsSession, "office", false).Name);

        XmlNode loKeywords = moService.GetKeywords(lsSession, "", eLanguage.English);
        // The keyword id comes from the returned XML rather than a fixed number; local-name()
        // matches the element whatever its namespace.
        XmlNode loMotor = loKeywords.SelectSingleNode("//*[local-name()='Keyword' and .='motor']");
        int liMotorId = int.Parse(loMotor.Attributes["id"].Value);

        ISupplierCategoryList[] laSuppliers = moService.GetSuppliersByKeyword(lsSession, "", liMotorId, eLanguage.English);
        // The array is typed as ISupplierCategoryList, but its only element must be exactly an
        // ISupplier.
        Assert.Equal("General Mechanics", Assert.IsType<ISupplier>(Assert.Single(laSuppliers)).Name);
        Assert.Equal(2, moService.GetSuppliersByKeyword(lsSession, "", 1, eLanguage.English).Length);
    }

    [Fact]
    public void RecentModels()
    {
        string lsSession = Session("recent");

        // Asking for 100 returns all seven models, newest first, and a count of 2 gives the first
        // two of that same order.
        ISearchItem[] laAll = moService.GetRecentModels(lsSession, 100, eLanguage.English);
        Assert.Equal(7, laAll.Length);
        Assert.Equal(laAll.OrderByDescending(m => m.Added).Select(m => m.ModelId), laAll.Select(m => m.ModelId));
        Assert.Equal(laAll.Take(2).Select(m => m.ModelId), moService.GetRecentModels(lsSession, 2, eLanguage.English).Select(m => m.ModelId));

        // XmlSerializer writes a System.TimeSpan as an empty element, so whatever span is asked
        // reaches the server as zero, and no model was added within it.
        Assert.Empty(moService.GetRecentModelsByTimeSpan(lsSession, TimeSpan.FromDays(100000), eLanguage.English));
    }

    [Fact]
    public void Search()
    {
        string lsSession = Session("search");

        // The match ignores case: "BOLT" finds the same four models as "bolt", with ids in
        // descending order.
        ISearchResults loAll = moService.SearchAcrossCatalogs(lsSession, "BOLT", 100, 10, 1, eLanguage.English, 0, false);
        Assert.Equal(new[] { 7, 5, 3, 1 }, loAll.Items.Select(m => m.ModelId));

        // A seventh argument of 1 keeps only models 3 and 1; setting the last argument to true
        // returns exactly the other two.
        ISearchResults loOnly = moService.SearchAcrossCatalogs(lsSession, "bolt", 100, 10, 1, eLanguage.English, 1, false);
        Assert.Equal(new[] { 3, 1 }, loOnly.Items.Select(m => m.ModelId));

        ISearchResults loExcluded = moService.SearchAcrossCatalogs(lsSession, "bolt", 100, 10, 1, eLanguage.English, 1, true);
        Assert.Equal(new[] { 7, 5 }, loExcluded.Items.Select(m => m.ModelId));

        // The first argument caps the hits at 3, so TotalCount is 3 and the hits are 7, 5, 3. With
        // page size 2, page 2 holds only model 3.
        ISearchResults loPage = moService.SearchAcrossCatalogs(lsSession, "bolt", 3, 2, 2, eLanguage.English, 0, false);
        Assert.Equal(3, loPage.TotalCount);
        Assert.Equal(new[] { 3 }, loPage.Items.Select(m => m.ModelId));
    }

    [Fact]
    public void Survey()
    {
        string lsSession = Session("survey");

        moService.SetCCSurveyVotes(lsSession, "customer", new[] { 2 }, new[] { "Precision Gears", "rolling parts" });
        // The repeated name differs only in case, yet the lists below still hold four companies,
        // so names are matched without regard to case.
        moService.SetCCSurveyVotes(lsSession, "customer", new[] { 2 }, new[] { "precision gears" });

        ICCSurveyCompany[] laByName = moService.GetCCSurveyCompanies(lsSession, CCSurveyCompanySortOrder.Name);
        Assert.Equal(new[] { "General Mechanics", "Hexa Fasteners", "Precision Gears", "Rolling Parts" }, laByName.Select(c => c.Name));
        Assert.Equal(4, laByName.Single(c => c.Name == "Precision Gears").Id);

        ICCSurveyCompany[] laByVotes = moService.GetCCSurveyCompanies(lsSession, CCSurveyCompanySortOrder.Votes);
        Assert.Equal(new[] { "General Mechanics", "Rolling Parts", "Hexa Fasteners", "Precision Gears" }, laByVotes.Select(c => c.Name));
        // Sorting by votes puts the highest count first.
        Assert.Equal(new[] { 7, 5, 4, 2 }, laByVotes.Select(c => c.Votes));
    }

    [Fact]
    public void UsageLog()
    {
        Assert.True(moService.LogCCUsage(Session("usage"), "usage-user"));
        Assert.Contains("usage-user", moFixture.Server.UsageLog);
    }

    [Fact]
    public void BeginEndForm()
    {
        Register("beginend");
        // Null callback and state; EndUserLogin blocks until the response arrives.
        IAsyncResult loResult = moService.BeginUserLogin("beginend", "pw-beginend", "", "", null, null);
        string lsSession = moService.EndUserLogin(loResult).SessionId;

        loResult = moService.BeginLogCCUsage(lsSession, "beginend-user", null, null);
        Assert.True(moService.EndLogCCUsage(loResult));
    }

    [Fact]
    public void AsyncForm()
    {
        string lsSession = Session("async");
        // The Completed event fires on another thread; the event lets the test wait for it.
        ManualResetEvent loDone = new ManualResetEvent(false);
        ISearchItem[] laModels = null;
        Exception loError = null;
        moService.GetRecentModelsCompleted += (sender, e) =>
        {
            loError = e.Error;
            // Result is read only when Error is null, because reading Result after a failure
            // throws.
            laModels = e.Error == null ? e.Result : null;
            loDone.Set();
        };

        moService.GetRecentModelsAsync(lsSession, 2, eLanguage.English);

        // The 30-second limit makes a lost response fail the test instead of hanging it.
        Assert.True(loDone.WaitOne(TimeSpan.FromSeconds(30)));
        Assert.Null(loError);
        Assert.Equal(2, laModels.Length);
    }

    [Fact]
    public void FaultsSurfaceAsSoapException()
    {
        Register("faults");
        // A wrong password, an unknown master user and an unknown session id each come back as a
        // SOAP fault that the client raises as SoapException.
        Assert.Throws<SoapException>(() => moService.UserLogin("faults", "wrong", "", ""));
        Assert.Throws<SoapException>(() => moService.MasterLogin("nobody", "", ""));
        Assert.Throws<SoapException>(() => moService.GetLiveCatalog("not-a-session", eLanguage.English, "", false));
        Assert.Throws<SoapException>(() => moService.LogCCUsage("not-a-session", "faults-user"));
    }
}
