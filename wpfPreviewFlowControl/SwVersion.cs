/*
 * Gathers fixed version strings, add-in program identifiers, display titles and GUID strings as
 * constants, and builds a Document Manager license key at run time. The add-in names, descriptions
 * and titles are joined at compile time by appending SolidWorksMajorVersion or SolidWorksVersion
 * to a base name, so changing either of those two constants changes every string built from it.
 * The private constructor means only the static members can be used.
 */
using SolidWorks.Interop.swdocumentmgr;


class SwVersion
{
    //Constants
    public const string SwCompany = "Tellenix Systèmes SolidWorks Corporation";
    public const string SWCopyright = "© 2017 Tellenix Systèmes SolidWorks Corp.";
    public const string SWTrademark = "";
    public const string SWCulture = "";
    public const string SWAppVersion = "26.1.0.0055";
    public const string SWFileVersion = "26.1.0.0055";
    public const string SolidWorksMajorVersion = "26";
    public const string SolidWorksVersion = "2018";
    public const int SolidWorksMajorVersionNumber = 26;

    /// <summary>
    /// For example, with SolidWorksMajorVersion set to "26" this evaluates to
    /// "SwSocial.SwAddin.26".
    /// </summary>
    public const string SwSocial_Addin = "SwSocial.SwAddin." + SolidWorksMajorVersion;
    public const string SwSocial_Description = "SOLIDWORKS Social " + SolidWorksVersion;
    public const string SwSocial_Title = "SOLIDWORKS Social " + SolidWorksVersion;
    public const string SwForum_Addin = "SldForum.SwAddin." + SolidWorksMajorVersion;
    public const string SwForum_Description = "SOLIDWORKS Forum " + SolidWorksVersion;
    public const string SwForum_Title = "SOLIDWORKS Forum " + SolidWorksVersion;
    public const string SwXps_Addin = "SwXPS.SwAddin." + SolidWorksMajorVersion;
    public const string SwXps_Title = "SOLIDWORKS XPS Driver " + SolidWorksVersion;
    public const string SwPartSupply_Addin = "OnePartSupply.SwAddin." + SolidWorksMajorVersion;
    public const string SwPartSupply_Description = "OnePart Supply " + SolidWorksVersion;
    public const string SwPartSupply_Title = "OnePart Supply " + SolidWorksVersion;

    // GUID for SwXps.SwAddin
    public const string SLDXps_GUID = "9E7C0219-81FF-4BFE-A66A-59E67556C9B6";

    // GUID for SwSocial.SwAddin
    public const string SLDSocial_GUID = "9BF90D2A-B1B8-41E2-AF71-33CBEE97E029";

    // GUID for SldForum.SwAddin
    public const string SLDForum_GUID = "B042D1B2-99C5-43EB-ABB5-7D6C40FC6F21";

    // GUID of Part reviewer
    public const string PartReviewer_GUID = "00ACEDE0-1396-4D72-B9AE-088B74760BD8";

    // GUID of Outer Disposal Proxy
    public const string OuterDispProxy_GUID = "BA485F0D-06A1-4E0C-A40B-CAC3C46D9547";

    // GUID of OnePartSupply.SwAddin
    public const string SwPartSupply_GUID = "C7D29282-5C44-430A-8AD5-280765795197";

    // GUID of Send Feedback functionality
    public const string SwFeedback_SendFeedback_GUID = "E8D2232D-F122-4384-9D46-E3A2319D573E";

    //CircuitWorks Lite GUID
    public const string CWLite_GUID = "B42EF2C0-4698-436F-A8EC-791083D9A6DC";

    // Main CircuitWorks Add-in GUIDs
    public const string CircuitWorks_Main_GUID = "67E4E61B-98AB-4DFD-B8DD-ACF6307388F7";
    public const string CircuitWorks_ICwSwAddin_GUID = "4C94BB67-A2CB-4F27-BECD-04BFDF0824F7";
    public const string CircuitWorks_Tree_GUID = "F43D8E3B-D10D-4AB2-98CA-BC8D5FCFF02E";

    //CircuitWorks Lite GUID
    public const string CircuitWorksLite_ClassId = "B42EF2C0-4698-436F-A8EC-791083D9A6DC";
    public const string CircuitWorksLite_InterfaceId = "5C29B81F-0521-46FC-BA73-FF7BC0C7FFCA";
    public const string CircuitWorksLite_EventsId = "2F9B96CD-9692-4D17-B41B-ABBF6B67CC7E";

    private SwVersion()
    {
    }

    public static string SwDocumentManagerLicenseKey()
    {
        byte[] os = { /* LICENSE_KEY_PLACEHOLDER */ };
        // The byte array is created on each call, so the in-place changes below never carry over
        // to a later call.
        long ex = os.Length;

        string key = string.Empty;
        for (int i = 0; i < ex; i++)
        {
            // Reverses the encoding by XOR-ing each byte with its 1-based position, so index 0 is
            // XORed with 1, index 1 with 2, and so on.
            os[i] = (byte)(os[i] ^ (i + 1));
            // Only on an odd index is the preceding even-indexed byte, already decoded, appended
            // to the key. Odd-indexed bytes are decoded but never appear in it, so the key is half
            // the array length. With an odd length, the last byte is decoded but never appended.
            if ((i & 1) == 1)
                key += ((char)os[i - 1]).ToString();
        }

        return key;
    }
}
