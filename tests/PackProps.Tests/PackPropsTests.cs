/*
 * Calls PackProps through its pointer-based entry points, passing pinned strings and tagVARIANT
 * structs. Each test writes an Open Packaging Convention file at its own temporary path with
 * System.IO.Packaging. It then opens that file through PackProps, reads or writes property blocks,
 * flushes, and reopens read-only to check what was saved. The Get and Set helpers convert between
 * .NET values and VARIANTs. Every call is checked against an HRESULT: S_OK, S_FALSE where a
 * property, part or usable file is absent, E_FAIL for calls with nothing usable open, and
 * E_NOTIMPL.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

/// <summary>
/// Calls PackProps as its native host does, on small packages built here.
/// </summary>
public unsafe class PackPropsTests : IDisposable
{
    /// <summary>
    /// HRESULT values as returned by the PackProps entry points.
    /// </summary>
    private const int S_OK = 0;
    private const int S_FALSE = 1;
    private const int E_NOTIMPL = -2147467263;
    private const int E_FAIL = -2147467259;

    private const string OleRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject";

    /// <summary>
    /// Five custom properties, one per VARIANT type the helpers handle: string, 32-bit integer,
    /// double, boolean and file time. Their pids run from 2 to 6, so the next property added should
    /// receive 7.
    /// </summary>
    private const string CustomXml =
        "<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties\" xmlns:vt=\"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes\">" +
        "<property fmtid=\"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}\" pid=\"2\" name=\"Project\"><vt:lpwstr>Apollo</vt:lpwstr></property>" +
        "<property fmtid=\"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}\" pid=\"3\" name=\"Pages\"><vt:i4>12</vt:i4></property>" +
        "<property fmtid=\"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}\" pid=\"4\" name=\"Ratio\"><vt:r8>0.5</vt:r8></property>" +
        "<property fmtid=\"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}\" pid=\"5\" name=\"Approved\"><vt:bool>true</vt:bool></property>" +
        "<property fmtid=\"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}\" pid=\"6\" name=\"Due\"><vt:filetime>2026-03-01T12:00:00Z</vt:filetime></property>" +
        "</Properties>";

    private const string AppXml =
        "<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/extended-properties\">" +
        "<Application>Test Suite</Application><Company>Example Ltd</Company></Properties>";

    /// <summary>
    /// xunit creates a new instance for each test, so each test gets its own file name.
    /// </summary>
    private readonly string msPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
    private readonly PackProps moProps = new PackProps();

    /// <summary>
    /// xunit calls this after every test, including failed ones, so the temporary file is always
    /// removed.
    /// </summary>
    public void Dispose()
    {
        moProps.Dispose();
        File.Delete(msPath);
    }

    /// <summary>
    /// Writes xml as UTF-8 into a new part. With no source, the relationship hangs from the package
    /// root; otherwise it hangs from the source part.
    /// </summary>
    private static void AddPart(Package package, PackagePart source, string name, string contentType, string relType, string xml)
    {
        PackagePart loPart = package.CreatePart(new Uri(name, UriKind.Relative), contentType);
        using (Stream loStream = loPart.GetStream())
        {
            byte[] laXml = Encoding.UTF8.GetBytes(xml);
            loStream.Write(laXml, 0, laXml.Length);
        }
        if (source == null)
        {
            package.CreateRelationship(loPart.Uri, TargetMode.Internal, relType);
        }
        else
        {
            source.CreateRelationship(loPart.Uri, TargetMode.Internal, relType);
        }
    }

    /// <summary>
    /// A document with a Title, five custom properties, two app properties and two external OLE
    /// objects; extra adds more before it is saved.
    /// </summary>
    private void MakePackage(bool withCustom = true, Action<Package> extra = null)
    {
        // FileMode.Create replaces any earlier file; the package is saved when the using block
        // disposes it.
        using (Package loPackage = Package.Open(msPath, FileMode.Create))
        {
            AddPart(loPackage, null, "/word/document.xml", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument",
                "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body/></w:document>");
            // The two OLE links are external file URIs tied to the main document part, with fixed
            // ids that the OLE test checks.
            PackagePart loMain = loPackage.GetPart(new Uri("/word/document.xml", UriKind.Relative));
            loMain.CreateRelationship(new Uri("file:///data/linked/sheet.xlsx"), TargetMode.External, OleRelType, "rIdOle1");
            loMain.CreateRelationship(new Uri("file:///data/linked/chart.xlsx"), TargetMode.External, OleRelType, "rIdOle2");
            loPackage.PackageProperties.Title = "Quarterly report";
            if (withCustom)
            {
                AddPart(loPackage, null, "/docProps/custom.xml", "application/vnd.openxmlformats-officedocument.custom-properties+xml",
                    "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties", CustomXml);
            }
            AddPart(loPackage, null, "/docProps/app.xml", "application/vnd.openxmlformats-officedocument.extended-properties+xml",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties", AppXml);
            // extra runs inside the using block, so any parts it adds are saved with the rest.
            if (extra != null)
            {
                extra(loPackage);
            }
        }
    }

    private int Open(bool readOnly = false, string path = null)
    {
        // fixed pins the string, and a pinned .NET string is null-terminated, so the native side
        // can read it as a wide C string.
        fixed (char* lpPath = path ?? msPath)
        {
            return moProps.mhOpen(lpPath, readOnly);
        }
    }

    private int Get(string block, string name, out object value)
    {
        // A zeroed VARIANT has vt 0 (VT_EMPTY), so if the call writes nothing, the switch falls to
        // default and returns null.
        tagVARIANT loValue = new tagVARIANT();
        int liResult;
        fixed (char* lpBlock = block, lpName = name)
        {
            liResult = moProps.mhGetPropVal(lpBlock, lpName, &loValue);
        }
        // vt codes: 3 is VT_I4, 5 VT_R8, 7 VT_DATE, 8 VT_BSTR and 11 VT_BOOL. The BSTR is copied
        // and then freed here, since the caller owns it. VT_BOOL uses -1 for true.
        switch (loValue.vt)
        {
            case 3: value = loValue.lVal; break;
            case 5: value = loValue.dblVal; break;
            case 7: value = DateTime.FromOADate(loValue.date); break;
            case 8: value = Marshal.PtrToStringBSTR(loValue.bstrVal); Marshal.FreeBSTR(loValue.bstrVal); break;
            case 11: value = loValue.boolVal == -1; break;
            default: value = null; break;
        }
        return liResult;
    }

    private object Get(string block, string name)
    {
        object loValue;
        Assert.Equal(S_OK, Get(block, name, out loValue));
        return loValue;
    }

    /// <summary>
    /// Any value that is not int, double, DateTime or bool is cast to string and sent as a BSTR.
    /// </summary>
    private int Set(string block, string name, object value)
    {
        tagVARIANT loValue = new tagVARIANT();
        if (value is int) { loValue.vt = 3; loValue.lVal = (int)value; }
        else if (value is double) { loValue.vt = 5; loValue.dblVal = (double)value; }
        else if (value is DateTime) { loValue.vt = 7; loValue.date = ((DateTime)value).ToOADate(); }
        else if (value is bool) { loValue.vt = 11; loValue.boolVal = (short)((bool)value ? -1 : 0); }
        else { loValue.vt = 8; loValue.bstrVal = Marshal.StringToBSTR((string)value); }
        fixed (char* lpBlock = block, lpName = name)
        {
            return moProps.mhSetPropVal(lpBlock, lpName, &loValue);
        }
    }

    private int List(string block, out string[] names)
    {
        StringCollection loNames = new StringCollection();
        int liResult;
        fixed (char* lpBlock = block)
        {
            liResult = moProps.mhGetAllProperties(lpBlock, loNames);
        }
        names = loNames.Cast<string>().ToArray();
        return liResult;
    }

    /// <summary>
    /// Paths and ids come back as parallel collections, matched by position.
    /// </summary>
    private int OlePaths(out string[] paths, out string[] ids)
    {
        StringCollection loPaths = new StringCollection();
        StringCollection loIds = new StringCollection();
        int liResult = moProps.mhGetExternalOleObjectsPaths(loPaths, loIds);
        paths = loPaths.Cast<string>().ToArray();
        ids = loIds.Cast<string>().ToArray();
        return liResult;
    }

    [Fact]
    public void OpenCloseAndFlush()
    {
        MakePackage();
        Assert.Equal(S_OK, Open());
        // Opening again while a file is open succeeds.
        Assert.Equal(S_OK, Open());
        Assert.Equal(S_OK, Set("Core", "Title", "Annual report"));
        Assert.Equal(S_OK, moProps.mhFlush());
        // After a flush, writes fail, so the file is no longer open for writing.
        Assert.Equal(E_FAIL, Set("Core", "Title", "After flush"));

        byte[] laBefore = File.ReadAllBytes(msPath);
        Assert.Equal(S_OK, Open(true));
        // "Summary" reaches the same Title as "Core", and the property name is matched regardless
        // of case.
        Assert.Equal("Annual report", Get("Summary", "title"));
        Assert.Equal(E_FAIL, Set("Core", "Title", "Read-only"));
        Assert.Equal(S_OK, moProps.mhFlush());
        // A flush after a read-only open leaves the file byte-for-byte unchanged.
        Assert.Equal(laBefore, File.ReadAllBytes(msPath));

        Assert.Equal(S_OK, Open());
        Assert.Equal(S_OK, moProps.mhClose());
        object loValue;
        Assert.Equal(E_FAIL, Get("Core", "Title", out loValue));
    }

    [Fact]
    public void ZeroLengthFile()
    {
        // A full package is opened first, then an empty file under the usual path. Deleting the
        // full package afterwards checks that switching files leaves the first one unused.
        string lsFull = msPath + ".full.docx";
        MakePackage();
        File.Move(msPath, lsFull);
        File.WriteAllBytes(msPath, new byte[0]);
        Assert.Equal(S_OK, Open(path: lsFull));
        Assert.Equal(S_OK, Open());
        File.Delete(lsFull);

        object loValue;
        string[] laNames, laIds;
        // A zero-length file opens with S_OK, but property calls return S_FALSE. The OLE listing
        // returns S_OK with no entries, and the file stays at zero bytes.
        Assert.Equal(S_FALSE, Get("Core", "Title", out loValue));
        Assert.Equal(S_FALSE, Set("CustomProperty", "Project", "x"));
        Assert.Equal(S_FALSE, List("CustomProperty", out laNames));
        Assert.Equal(S_OK, OlePaths(out laNames, out laIds));
        Assert.Empty(laNames);
        Assert.Equal(0, new FileInfo(msPath).Length);
        Assert.Equal(S_OK, moProps.mhFlush());
    }

    [Fact]
    public void MissingFileAndCallsBeforeOpen()
    {
        object loValue;
        string[] laNames, laIds;
        Assert.Equal(E_FAIL, Get("Core", "Title", out loValue));
        Assert.Equal(E_FAIL, Set("Core", "Title", "x"));
        Assert.Equal(E_FAIL, List("CustomProperty", out laNames));
        Assert.Equal(E_FAIL, OlePaths(out laNames, out laIds));

        // MakePackage was never called, so no file exists and Open fails. A Get afterwards still
        // fails.
        Assert.Equal(E_FAIL, Open());
        Assert.Equal(E_FAIL, Get("Core", "Title", out loValue));
    }

    [Fact]
    public void CoreProperties()
    {
        MakePackage();
        Assert.Equal(S_OK, Open());

        Assert.Equal("Quarterly report", Get("Core", "TITLE"));
        object loValue;
        // Subject is a known but unset property, so both it and an unknown name give S_FALSE. An
        // unknown name cannot be set either.
        Assert.Equal(S_FALSE, Get("Core", "Subject", out loValue));
        Assert.Equal(S_FALSE, Get("Core", "NoSuchProperty", out loValue));
        Assert.Equal(S_FALSE, Set("Core", "NoSuchProperty", "x"));

        DateTime ldCreated = new DateTime(2026, 5, 4, 3, 2, 1);
        Assert.Equal(S_OK, Set("Core", "subject", "Sales"));
        Assert.Equal(S_OK, Set("Core", "Created", ldCreated));
        Assert.Equal(S_OK, Set("Core", "Revision", 7));
        Assert.Equal(S_OK, moProps.mhFlush());

        Assert.Equal(S_OK, Open(true));
        Assert.Equal("Sales", Get("Core", "Subject"));
        // Revision is written as an integer but read back as the string "7".
        Assert.Equal("7", Get("Core", "Revision"));
        Assert.Equal(ldCreated, Get("Core", "Created"));
    }

    [Fact]
    public void CustomProperties()
    {
        MakePackage();
        Assert.Equal(S_OK, Open());

        Assert.Equal("Apollo", Get("CustomProperty", "project"));
        Assert.Equal(12, Get("CustomProperty", "Pages"));
        Assert.Equal(0.5, Get("CustomProperty", "Ratio"));
        Assert.Equal(true, Get("CustomProperty", "Approved"));
        // The file time comes back converted to local time, so it is converted to UTC before the
        // comparison.
        Assert.Equal(new DateTime(2026, 3, 1, 12, 0, 0), ((DateTime)Get("CustomProperty", "Due")).ToUniversalTime());
        object loValue;
        Assert.Equal(S_FALSE, Get("CustomProperty", "Missing", out loValue));

        // Matching ignores case, so "PROJECT" updates the existing Project property instead of
        // adding a new one.
        Assert.Equal(S_OK, Set("CustomProperty", "PROJECT", "Gemini"));
        Assert.Equal(S_OK, Set("CustomProperty", "Pages", 13));
        Assert.Equal(S_OK, Set("CustomProperty", "Approved", false));
        Assert.Equal(S_OK, Set("CustomProperty", "Reviewer", "Ada"));
        Assert.Equal(S_OK, Set("CustomProperty", "Owner's Name", "Bob"));
        Assert.Equal(S_OK, moProps.mhFlush());

        Assert.Equal(S_OK, Open(true));
        Assert.Equal("Gemini", Get("CustomProperty", "Project"));
        Assert.Equal("Bob", Get("CustomProperty", "owner's name"));
        Assert.Equal(13, Get("CustomProperty", "Pages"));
        Assert.Equal(false, Get("CustomProperty", "Approved"));
        Assert.Equal("Ada", Get("CustomProperty", "Reviewer"));
        string[] laNames;
        Assert.Equal(S_OK, List("CustomProperty", out laNames));
        // Existing properties keep their order and original spelling, even after the update
        // through "PROJECT"; new ones follow in the order they were added.
        Assert.Equal(new[] { "Project", "Pages", "Ratio", "Approved", "Due", "Reviewer", "Owner's Name" }, laNames);
        Assert.Equal(S_OK, moProps.mhClose());

        using (Package loPackage = Package.Open(msPath, FileMode.Open, FileAccess.Read))
        using (Stream loStream = loPackage.GetPart(new Uri("/docProps/custom.xml", UriKind.Relative)).GetStream())
        {
            // Reviewer was added first, so it takes pid 7, one above the highest pid already in
            // the file.
            Assert.Contains("pid=\"7\" name=\"Reviewer\"", new StreamReader(loStream).ReadToEnd());
        }
    }

    [Fact]
    public void CustomPropertyAddedToPackageWithoutCustomPart()
    {
        MakePackage(withCustom: false);
        Assert.Equal(S_OK, Open());
        string[] laNames;
        // Without a custom part, listing returns S_FALSE, and the Set below creates the part.
        Assert.Equal(S_FALSE, List("CustomProperty", out laNames));

        Assert.Equal(S_OK, Set("CustomProperty", "Reviewer", "Ada"));
        Assert.Equal(S_OK, moProps.mhFlush());

        Assert.Equal(S_OK, Open(true));
        Assert.Equal("Ada", Get("CustomProperty", "Reviewer"));
    }

    [Fact]
    public void AppProperties()
    {
        MakePackage();
        Assert.Equal(S_OK, Open());

        // "App", "Extended" and "DocSummary" all name the same block. Manager is absent from
        // app.xml, so reading or setting it gives S_FALSE.
        Assert.Equal("Example Ltd", Get("App", "company"));
        object loValue;
        Assert.Equal(S_FALSE, Get("Extended", "Manager", out loValue));
        Assert.Equal(S_FALSE, Set("Extended", "Manager", "Bob"));

        Assert.Equal(S_OK, Set("DocSummary", "Company", "Other Ltd"));
        Assert.Equal(S_OK, moProps.mhFlush());

        Assert.Equal(S_OK, Open(true));
        Assert.Equal("Other Ltd", Get("App", "Company"));
    }

    [Fact]
    public void ListingNames()
    {
        MakePackage();
        Assert.Equal(S_OK, Open());

        string[] laNames;
        // Core properties cannot be listed, while the extended names come back in file order.
        Assert.Equal(E_NOTIMPL, List("Core", out laNames));
        Assert.Equal(S_OK, List("Extended", out laNames));
        Assert.Equal(new[] { "Application", "Company" }, laNames);
        Assert.Equal(S_OK, List("CustomProperty", out laNames));
        Assert.Equal(new[] { "Project", "Pages", "Ratio", "Approved", "Due" }, laNames);
    }

    [Fact]
    public void UnknownBlockLeavesValueUntouched()
    {
        MakePackage();
        Assert.Equal(S_OK, Open());

        object loValue;
        // An unknown block still gives S_OK but leaves the VARIANT empty, and a Set on it changes
        // nothing.
        Assert.Equal(S_OK, Get("NoSuchBlock", "Title", out loValue));
        Assert.Null(loValue);
        Assert.Equal(S_OK, Set("NoSuchBlock", "Title", "x"));
        Assert.Equal("Quarterly report", Get("Core", "Title"));
    }

    [Fact]
    public void ExternalOleObjectPaths()
    {
        MakePackage();
        Assert.Equal(S_OK, Open());

        string[] laPaths, laIds;
        Assert.Equal(S_OK, OlePaths(out laPaths, out laIds));
        // Each file URI comes back as its path without the scheme, in relationship order.
        Assert.Equal(new[] { "/data/linked/sheet.xlsx", "/data/linked/chart.xlsx" }, laPaths);
        Assert.Equal(new[] { "rIdOle1", "rIdOle2" }, laIds);

        StringCollection loRelative = new StringCollection { "relative/sheet.xlsx" };
        StringCollection loRelativeIds = new StringCollection { "rIdOle1" };
        // A relative path is rejected.
        Assert.Equal(E_FAIL, moProps.mhSetExternalOleObjectsPaths(loRelative, loRelativeIds));

        StringCollection loPaths = new StringCollection { "/moved/sheet.xlsx" };
        // The id matches regardless of case, and only the sheet link is rewritten.
        StringCollection loIds = new StringCollection { "RIDOLE1" };
        Assert.Equal(S_OK, moProps.mhSetExternalOleObjectsPaths(loPaths, loIds));
        Assert.Equal(S_OK, moProps.mhFlush());

        Assert.Equal(S_OK, Open(true));
        Assert.Equal(S_OK, OlePaths(out laPaths, out laIds));
        // The order after rewriting is not fixed, so paths are sorted and the id is found by
        // position.
        Assert.Equal(new[] { "/data/linked/chart.xlsx", "/moved/sheet.xlsx" }, laPaths.OrderBy(p => p));
        Assert.Equal("rIdOle1", laIds[Array.IndexOf(laPaths, "/moved/sheet.xlsx")]);
    }

    [Fact]
    public void SignedPackageOpensAsSFalse()
    {
        // Adds a signature origin part, plus a signature part linked from that origin.
        MakePackage(extra: loPackage =>
        {
            AddPart(loPackage, null, "/package/services/digital-signature/origin.psdsor", "application/vnd.openxmlformats-package.digital-signature-origin",
                "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin", "");
            AddPart(loPackage, loPackage.GetPart(new Uri("/package/services/digital-signature/origin.psdsor", UriKind.Relative)),
                "/package/services/digital-signature/xml-signature/sig1.psdsxs", "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml",
                "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature", "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\" />");
        });

        // A signed package returns S_FALSE even when opened read-only, and leaves nothing open, so
        // the next read fails.
        Assert.Equal(S_FALSE, Open(true));
        object loValue;
        Assert.Equal(E_FAIL, Get("Core", "Title", out loValue));
    }
}
