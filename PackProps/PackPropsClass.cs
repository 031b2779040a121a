/*
 * Reads and writes document properties and external OLE object links inside an Open Packaging
 * Conventions package for native callers, returning COM HRESULT codes. mhOpen opens the file
 * through System.IO.Packaging and keeps it in moPackage, with flags for open state, read-only mode
 * and a zero-length file. The property, enumeration and OLE link methods rely on that package.
 * Property requests are routed by block name to core, custom or app handlers. Enumeration of
 * custom and app names loads the part's XML and queries it through an XsltExtensionsContext that
 * maps the d, vt and a prefixes and resolves one extension function. Changes are saved by mhFlush,
 * which also closes the package.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.Specialized;

#region XsltExtensionsContext class

/// <summary>
/// XPath context that adds the epdm:string-compare-ext function. It resolves no variables and keeps
/// all whitespace.
/// </summary>
internal class XsltExtensionsContext : XsltContext
{
    /// <summary>
    /// Prefixes added later with AddNamespace are atomized in poTable. mhLoadPropertiesPart passes
    /// the same table to its XmlDocument.
    /// </summary>
    public XsltExtensionsContext(NameTable poTable)
        : base(poTable)
    {
    }

    public XsltExtensionsContext()
    {
    }

    // XsltContext overrides

    public override IXsltContextFunction ResolveFunction(
    string poPrefix, string poName, XPathResultType[] paArgTypes)
    {
        // Stays null for any other prefix or name, so only one function is ever resolved.
        XPathStringCompareExtFunction loFunction = null;

        XPathResultType[] loArgTypes;

        // Matches the literal prefix text and function name with an ordinal, case-sensitive
        // comparison. No namespace URI is looked up. The paArgTypes passed in are not consulted.
        if (string.Equals(poPrefix, "epdm") == true &&
            string.Equals(poName, "string-compare-ext") == true)
        {
            loArgTypes = new XPathResultType[3];
            loArgTypes[0] = XPathResultType.String;
            loArgTypes[1] = XPathResultType.String;
            loArgTypes[2] = XPathResultType.Boolean;
            // Minimum and maximum are both 3, so the function declares exactly three arguments:
            // two strings and a case flag.
            int liCount = loArgTypes.Length;
            loFunction = new XPathStringCompareExtFunction(
                poName, liCount, liCount, loArgTypes, XPathResultType.Number);
        }

        return loFunction;
    }

    /// <summary>
    /// No XPath variable is resolved; every $name gets null.
    /// </summary>
    public override IXsltContextVariable ResolveVariable(string poPrefix, string poName)
    {
        return null;
    }

    /// <summary>
    /// Returning 0 treats every pair of documents as having the same order.
    /// </summary>
    public override int CompareDocument(string poBaseUri, string poNextbaseUri)
    {
        return 0;
    }

    public override bool PreserveWhitespace(XPathNavigator poNode)
    {
        // Whitespace-only text nodes are kept for every node.
        return true;
    }

    public override bool Whitespace
    {
        get
        {
            return true;
        }
    }
}

#endregion

#region XPathStringCompareExtFunction class

/// <summary>
/// Holds the signature declared in ResolveFunction and does a culture-sensitive string comparison
/// when XPath calls it.
/// </summary>
internal class XPathStringCompareExtFunction : IXsltContextFunction
{
    public XPathStringCompareExtFunction(
        string poName, int iMinArgs, int iMaxArgs,
        XPathResultType[] paArgTypes, XPathResultType iReturnType)
    {
        moFunctionName = poName;
        miMinArgs      = iMinArgs;
        miMaxArgs      = iMaxArgs;
        moArgTypes     = paArgTypes;
        miReturnType   = iReturnType;
    }

    #region IXsltContextFunction members

    /// <summary>
    /// Returns the boxed int from string.Compare, matching the declared Number type. For example,
    /// ("abc", "ABC", true()) gives 0, and ("a", "b", false()) gives a negative number. The third
    /// argument goes through Convert.ToBoolean.
    /// </summary>
    public virtual object Invoke(
        XsltContext poXsltContext, object[] poArgs, XPathNavigator poDocContext)
    {
        string lsString1 = poArgs[0].ToString();
        string lsString2 = poArgs[1].ToString();
        bool   lbIgnoreCase = Convert.ToBoolean(poArgs[2]);
        return string.Compare(lsString1, lsString2, lbIgnoreCase);
    }

    public virtual int Minargs
    {
        get
        {
            return miMinArgs;
        }
    }

    public virtual int Maxargs
    {
        get
        {
            return miMaxArgs;
        }
    }

    public virtual XPathResultType ReturnType
    {
        get
        {
            return miReturnType;
        }
    }

    public virtual XPathResultType[] ArgTypes
    {
        get
        {
            return moArgTypes;
        }
    }

    #endregion

    #region Private attributes

    /// <summary>
    /// Set once in the constructor and only read by the interface properties. moFunctionName is
    /// stored but not read here.
    /// </summary>
    private int                    miMinArgs;
    private int                    miMaxArgs;
    private XPathResultType        miReturnType;
    private XPathResultType[]      moArgTypes;
    private string                 moFunctionName;

    #endregion

}

#endregion

#region PackProps class

internal partial class PackProps : IDisposable
{
    #region Constructor/destructor

    /// <summary>
    /// Starts closed, with no package and no path, so the first mhOpen always opens the file.
    /// </summary>
    public PackProps()
    {
        mbOpen           = false;
        mbOpenedReadOnly = false;
        mbZeroLength     = false;
        moPackage        = null;
        moPath           = null;
    }

    /// <summary>
    /// Any package still held is closed, including one left by a signed open that failed
    /// verification. Dispose after mhClose or mhFlush does nothing further.
    /// </summary>
    private void mhDestroy()
    {
        if (moPackage != null)
        {
            mhClose();
        }
    }

    #endregion

    #region IDisposable members

    /// <summary>
    /// Only the disposing path does work; with false nothing is released.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing == true)
        {
            // Free other state (managed objects).

            mhDestroy();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    #endregion

    #region Utility methods

    /// <summary>
    /// Block names are compared case-insensitively, so "summary" and "CORE" both count as core.
    /// </summary>
    private static bool mhIsCoreBlock(string bsBlockName)
    {
        return string.Compare(bsBlockName, "Summary", true) == 0 ||
               string.Compare(bsBlockName, "Core", true) == 0;
    }

    /// <summary>
    /// Only "CustomProperty", in any case, selects the custom block.
    /// </summary>
    private static bool mhIsCustomBlock(string bsBlockName)
    {
        return string.Compare(bsBlockName, "CustomProperty", true) == 0;
    }

    /// <summary>
    /// "DocSummary", "Extended" and "App", in any case, all select the app (extended) properties
    /// block.
    /// </summary>
    private static bool mhIsAppBlock(string bsBlockName)
    {
        return string.Compare(bsBlockName, "DocSummary", true) == 0 ||
               string.Compare(bsBlockName, "Extended", true) == 0 ||
               string.Compare(bsBlockName, "App", true) == 0;
    }

    /// <summary>
    /// Uses only the first package-level relationship of the given type. Returns null when there is
    /// none.
    /// </summary>
    private PackagePart mhGetRootPart(string bsRelationshipType)
    {
        // Targets are resolved against the package root. For example, a target of
        // "docProps/custom.xml" becomes the part URI "/docProps/custom.xml".
        Uri loRootUri = new Uri("/", UriKind.Relative);

        foreach (PackageRelationship loRelationship in moPackage.GetRelationshipsByType(bsRelationshipType))
        {
            Uri loPartUri = PackUriHelper.ResolvePartUri(loRootUri, loRelationship.TargetUri);
            return moPackage.GetPart(loPartUri);
        }

        return null;
    }

    #endregion

    #region Package "open/close" methods

    /// <summary>
    /// bsPath is read as a null-terminated UTF-16 string. The package is kept open between calls,
    /// and this returns S_OK, S_FALSE for a signed package that fails verification, or E_FAIL.
    /// </summary>
    public unsafe int mhOpen(char* bsPath, bool bReadOnly)
    {
        try
        {
            string lsPath = new string(bsPath);

            // The held package is reused only when it is open, has a path equal to lsPath ignoring
            // case, and has the same read-only mode. Any difference forces a full close and
            // reopen.
            if (moPackage == null || string.IsNullOrEmpty(moPath) ||
                string.Compare(lsPath, moPath, true) != 0 ||
                mbOpenedReadOnly != bReadOnly || mbOpen == false)
            {
                // moPath is updated before the open is attempted, so it names the last path
                // requested even if that open fails.
                moPath = lsPath;

                if (moPackage != null)
                {
                    // A package left unopened by a failed signature check is only disposed, not
                    // closed again.
                    if (mbOpen == true)
                    {
                        moPackage.Close();
                        mbOpen           = false;
                        mbOpenedReadOnly = false;
                        mbZeroLength     = false;
                    }

                    ((IDisposable)moPackage).Dispose();
                    moPackage = null;
                }

                mbZeroLength = false;

                FileAccess liAccess;
                FileShare  liShare;

                // Read-only lets other readers share the file. Read-write takes the file
                // exclusively until mhClose.
                if (bReadOnly == true)
                {
                    liShare  = FileShare.Read;
                    liAccess = FileAccess.Read;
                }
                else
                {
                    liShare  = FileShare.None;
                    liAccess = FileAccess.ReadWrite;
                }

                // System.IO.Packaging fails to read a zero-length file with InvalidDataException
                // and opens it for writing as a new, empty package, so it is turned away here as
                // the invalid package it is.
                if (new FileInfo(moPath).Length == 0)
                {
                    throw new FileFormatException();
                }

                // FileMode.Open never creates the file; a missing file surfaces as an IOException.
                moPackage = Package.Open(moPath, FileMode.Open, liAccess, liShare);

                PackageDigitalSignatureManager loSignatures = new PackageDigitalSignatureManager(moPackage);

                // Verification runs only for signed packages; unsigned packages open without it.
                if (loSignatures.IsSigned == true &&
                    loSignatures.VerifySignatures(true) != VerifyResult.Success)
                {
                    // moPackage stays assigned, but mbOpen stays false. Property calls then return
                    // E_FAIL, and the next mhOpen reopens the file.
                    return S_FALSE;
                }

                mbOpen           = true;
                mbOpenedReadOnly = bReadOnly;
            }

            return S_OK;
        }
        catch (IOException)
        {
            // A missing or locked file lands here, with moPath already set to the new path.
            return E_FAIL;
        }
        catch (FileFormatException)
        {
            // A zero-length or otherwise empty file is not a valid package.

            mbZeroLength = true;

            // Drops any package the failed open left behind, so later calls see moPackage as null.
            if (moPackage != null)
            {
                if (mbOpen == true)
                {
                    moPackage.Close();
                }

                ((IDisposable)moPackage).Dispose();
                moPackage = null;
            }

            mbOpen           = false;
            mbOpenedReadOnly = false;

            // S_OK with mbZeroLength set. The property methods then return S_FALSE instead of
            // failing.
            return S_OK;
        }
        catch (SystemException)
        {
            return E_FAIL;
        }
    }

    /// <summary>
    /// Clears all three flags so the next mhOpen starts fresh.
    /// </summary>
    public int mhClose()
    {
        try
        {
            if (moPackage != null)
            {
                moPackage.Close();
                // If Close throws, moPackage and the flags keep their old values and E_FAIL is
                // returned.
                moPackage = null;
            }

            mbOpen           = false;
            mbOpenedReadOnly = false;
            mbZeroLength     = false;

            return S_OK;
        }
        catch (IOException)
        {
            return E_FAIL;
        }
        catch (SystemException)
        {
            return E_FAIL;
        }
    }

    /// <summary>
    /// Writes pending changes only for a package opened read-write. It then closes the package in
    /// either mode, so callers must call mhOpen again before further access.
    /// </summary>
    public int mhFlush()
    {
        try
        {
            if (moPackage != null)
            {
                if (mbOpenedReadOnly == false)
                {
                    moPackage.Flush();
                }

                mhClose();
            }

            return S_OK;
        }
        catch (IOException)
        {
            return E_FAIL;
        }
        catch (SystemException)
        {
            return E_FAIL;
        }
    }

    #endregion

    #region Get/set property methods

    /// <summary>
    /// Routes by block name to the core, custom or app readers, and writes the result into poValue.
    /// </summary>
    public unsafe int mhGetPropVal(char* bsBlockName, char* bsAttribName, tagVARIANT* poValue)
    {
        // A zero-length file is checked before the open state, because mhOpen leaves moPackage
        // null in that case.
        if (mbZeroLength == true)
        {
            return S_FALSE;
        }

        if (moPackage == null || mbOpen == false)
        {
            return E_FAIL;
        }

        try
        {
            string lsBlockName = new string(bsBlockName);

            if (mhIsCoreBlock(lsBlockName) == true)
            {
                return mhGetCorePropVal(bsAttribName, poValue);
            }

            if (mhIsCustomBlock(lsBlockName) == true)
            {
                return mhGetCustomOrAppPropVal(bsAttribName, poValue, true);
            }

            if (mhIsAppBlock(lsBlockName) == true)
            {
                return mhGetCustomOrAppPropVal(bsAttribName, poValue, false);
            }

            // An unrecognized block name returns S_OK and leaves poValue untouched.
            return S_OK;
        }
        catch (IOException)
        {
            return E_FAIL;
        }
        catch (SystemException)
        {
            return E_FAIL;
        }
    }

    /// <summary>
    /// Routes like mhGetPropVal. Changes stay in the package until mhFlush.
    /// </summary>
    public unsafe int mhSetPropVal(char* bsBlockName, char* bsAttribName, tagVARIANT* roValue)
    {
        if (mbZeroLength == true)
        {
            return S_FALSE;
        }

        if (moPackage == null || mbOpen == false)
        {
            return E_FAIL;
        }

        try
        {
            string lsBlockName = new string(bsBlockName);

            if (mhIsCoreBlock(lsBlockName) == true)
            {
                return mhSetCorePropVal(bsAttribName, roValue);
            }

            if (mhIsAppBlock(lsBlockName) == true)
            {
                return mhSetCustomOrAppPropVal(bsAttribName, roValue, false);
            }

            if (mhIsCustomBlock(lsBlockName) == true)
            {
                return mhSetCustomOrAppPropVal(bsAttribName, roValue, true);
            }

            return S_OK;
        }
        catch (IOException)
        {
            return E_FAIL;
        }
        catch (SystemException)
        {
            return E_FAIL;
        }
    }

    #endregion

    #region Get all properties method

    /// <summary>
    /// Appends property names for the custom or app block to roProperties.
    /// </summary>
    public unsafe int mhGetAllProperties(char* bsBlockName, StringCollection roProperties)
    {
        if (mbZeroLength == true)
        {
            return S_FALSE;
        }

        if (moPackage == null || mbOpen == false)
        {
            return E_FAIL;
        }

        try
        {
            string lsBlockName = new string(bsBlockName);

            if (mhIsCoreBlock(lsBlockName) == true)
            {
                // Listing core properties is not supported; core block names return E_NOTIMPL.
                return E_NOTIMPL;
            }

            if (mhIsCustomBlock(lsBlockName) == true)
            {
                return mhGetAllCustomOrAppProperties(true, roProperties);
            }

            if (mhIsAppBlock(lsBlockName) == true)
            {
                return mhGetAllCustomOrAppProperties(false, roProperties);
            }

            return S_OK;
        }
        catch (IOException)
        {
            return E_FAIL;
        }
        catch (SystemException)
        {
            return E_FAIL;
        }
    }

    /// <summary>
    /// Loads the custom properties part, or with bCustomProp false the app (extended) properties
    /// part. Returns null when the package has no such part.
    /// </summary>
    private XmlDocument mhLoadPropertiesPart(bool bCustomProp, out PackagePart roPropsPart, out XsltExtensionsContext roContext)
    {
        // The relationship type selects which part to load.
        PackagePart loPropsPart = mhGetRootPart(bCustomProp == true ? csCustomPropertiesRelType : csAppPropertiesRelType);
        roPropsPart = loPropsPart;
        roContext   = null;

        if (loPropsPart == null)
        {
            return null;
        }

        // The context and the document share one NameTable, so the d, vt and a prefixes registered
        // here resolve against the same atomized names the document uses.
        NameTable loNameTable = new NameTable();
        XsltExtensionsContext loContext = new XsltExtensionsContext(loNameTable);
        loContext.AddNamespace("d", csCustomPropertiesNamespace);
        loContext.AddNamespace("vt", csDocPropsVTypesNamespace);
        loContext.AddNamespace("a", csAppPropertiesNamespace);
        roContext = loContext;

        XmlDocument loDocument = new XmlDocument(loNameTable);
        // With no resolver, external DTDs and entities in the part are not fetched while loading.
        loDocument.XmlResolver = null;
        using (Stream loStream = loPropsPart.GetStream())
        {
            loDocument.Load(loStream);
        }

        return loDocument;
    }

    /// <summary>
    /// Returns S_FALSE when the package has no such part, and S_OK after appending names.
    /// </summary>
    private int mhGetAllCustomOrAppProperties(bool bGetCustomProp, StringCollection roProperties)
    {
        PackagePart loPropsPart;
        XsltExtensionsContext loContext;
        XmlDocument loDocument = mhLoadPropertiesPart(bGetCustomProp, out loPropsPart, out loContext);

        if (loDocument == null)
        {
            return S_FALSE;
        }

        // Names are appended to roProperties, which is not cleared first. A custom property
        // element without a name attribute is skipped; app properties are named by their element.
        XmlNodeList loNodes = loDocument.SelectNodes(bGetCustomProp == true ? "d:Properties/d:property" : "a:Properties/a:*", loContext);

        if (loNodes == null)
        {
            return S_FALSE;
        }

        // Names are appended in document order.
        for (int liIndex = 0; liIndex < loNodes.Count; liIndex++)
        {
            XmlNode loNode = loNodes[liIndex];

            if (loNode != null)
            {
                XmlAttribute loNameAttrib = loNode.Attributes["name"];

                // For app properties every child element is taken, and the attribute lookup result
                // is not used.
                if (loNameAttrib != null || bGetCustomProp == false)
                {
                    // For example, <property name="Client"> in the custom part yields "Client",
                    // and <Company> in the app part yields "Company". Debug.WriteLine output
                    // appears only in debug builds.
                    string lsName = bGetCustomProp == true ? loNameAttrib.Value : loNode.LocalName;
                    Debug.WriteLine(lsName);
                    roProperties.Add(lsName);
                }
            }
        }

        return S_OK;
    }

    #endregion

    #region External Ole Objects methods

    /// <summary>
    /// Fills roPaths and roIds in step, so index i pairs a local path with its relationship id.
    /// </summary>
    public int mhGetExternalOleObjectsPaths(StringCollection roPaths, StringCollection roIds)
    {
        if (mbZeroLength == true)
        {
            // A zero-length file reports success with nothing added.
            return S_OK;
        }

        try
        {
            PackagePart loMainPart = mhGetRootPart(csOfficeDocumentRelType);

            if (loMainPart == null)
            {
                return E_FAIL;
            }

            foreach (PackageRelationship loRelationship in loMainPart.GetRelationshipsByType(csOleObjectRelType))
            {
                // Only external links whose target is a file: URI are listed. For example, an http
                // target is skipped.
                if (loRelationship.TargetMode == TargetMode.External &&
                    loRelationship.TargetUri.IsFile == true)
                {
                    roPaths.Add(loRelationship.TargetUri.LocalPath);
                    roIds.Add(loRelationship.Id);
                }
            }

            return S_OK;
        }
        catch (IOException)
        {
            return E_FAIL;
        }
        catch (SystemException)
        {
            return E_FAIL;
        }
    }

    /// <summary>
    /// Retargets external OLE links whose ids appear in roIds to the path at the same index in
    /// roPaths.
    /// </summary>
    public int mhSetExternalOleObjectsPaths(StringCollection roPaths, StringCollection roIds)
    {
        if (mbZeroLength == true)
        {
            return S_FALSE;
        }

        try
        {
            PackagePart loMainPart = mhGetRootPart(csOfficeDocumentRelType);

            if (loMainPart == null)
            {
                return E_FAIL;
            }

            // Matches are collected first, so the relationship collection is not changed while it
            // is being enumerated.
            List<PackageRelationship> loMatches = new List<PackageRelationship>();
            List<Uri> loNewTargets = new List<Uri>();

            foreach (PackageRelationship loRelationship in loMainPart.GetRelationshipsByType(csOleObjectRelType))
            {
                if (loRelationship.TargetMode == TargetMode.External &&
                    loRelationship.TargetUri.IsFile == true)
                {
                    int liCount = roPaths.Count;

                    // Both collections are indexed by the same liIndex, so roIds needs at least as
                    // many entries as roPaths. Ids are matched ignoring case.
                    for (int liIndex = 0; liIndex < liCount; liIndex++)
                    {
                        string lsPath = roPaths[liIndex];
                        string lsId   = roIds[liIndex];

                        if (string.Compare(loRelationship.Id, lsId, true) == 0)
                        {
                            // lsPath must be absolute. A relative path throws UriFormatException,
                            // which surfaces as E_FAIL before any relationship is changed. The
                            // target is written in its file: URI form.
                            Uri loNewTarget = new Uri(new Uri(lsPath, UriKind.Absolute).AbsoluteUri);

                            loMatches.Add(loRelationship);
                            loNewTargets.Add(loNewTarget);
                        }
                    }
                }
            }

            // A relationship's target can't be set, so each match is created again with the same
            // id, type and external mode, pointing at the new path. mhFlush saves it.
            for (int liIndex = 0; liIndex < loMatches.Count; liIndex++)
            {
                // When an id is listed more than once, each pass deletes the target the previous
                // pass created, so the last listed path wins.
                loMainPart.DeleteRelationship(loMatches[liIndex].Id);
                loMainPart.CreateRelationship(loNewTargets[liIndex], TargetMode.External,
                    loMatches[liIndex].RelationshipType, loMatches[liIndex].Id);
            }

            return S_OK;
        }
        catch (IOException)
        {
            return E_FAIL;
        }
        catch (SystemException)
        {
            return E_FAIL;
        }
    }

    #endregion

    #region Private attributes

    /// <summary>
    /// Standard COM HRESULT values returned to native callers.
    /// </summary>
    private const int S_OK      = 0;
    private const int S_FALSE   = 1;
    private const int E_NOTIMPL = -2147467263;
    private const int E_FAIL    = -2147467259;

    /// <summary>
    /// Open XML relationship types and namespaces used to find the main document, OLE links and
    /// properties parts.
    /// </summary>
    private const string csOfficeDocumentRelType     = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
    private const string csOleObjectRelType          = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject";
    private const string csCustomPropertiesRelType   = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties";
    private const string csCustomPropertiesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
    private const string csDocPropsVTypesNamespace   = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

    /// <summary>
    /// moPath holds the last path requested, not necessarily an open one.
    /// </summary>
    private string        moPath;
    /// <summary>
    /// True only after a successful, verified open. Cleared by mhClose and by a failed or
    /// zero-length open.
    /// </summary>
    private bool          mbOpen;
    private bool          mbOpenedReadOnly;
    /// <summary>
    /// Set when the file is zero-length or otherwise not a valid package. While it is set, the
    /// property and OLE link methods return early.
    /// </summary>
    private bool          mbZeroLength;
    private       Package moPackage;

    #endregion
}

#endregion
