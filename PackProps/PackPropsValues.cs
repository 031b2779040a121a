using System;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

#region tagVARIANT struct

/// <summary>
/// The OLE VARIANT as the native host passes it: vt at offset 0 and the value at offset 8, with
/// only the kinds the property methods read and write.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct tagVARIANT
{
    [FieldOffset(0)] public ushort vt;
    [FieldOffset(8)] public IntPtr bstrVal;
    [FieldOffset(8)] public int    lVal;
    [FieldOffset(8)] public double dblVal;
    [FieldOffset(8)] public short  boolVal;
    [FieldOffset(8)] public double date;
}

#endregion

#region PackProps class

internal partial class PackProps
{
    #region VARIANT methods

    /// <summary>
    /// Any other vt throws ArgumentException, which the callers turn into E_FAIL.
    /// </summary>
    private static unsafe object mhGetVariantValue(tagVARIANT* poValue)
    {
        switch (poValue->vt)
        {
            case VT_BSTR:
                return Marshal.PtrToStringBSTR(poValue->bstrVal);
            case VT_I4:
                return poValue->lVal;
            case VT_R8:
                return poValue->dblVal;
            case VT_BOOL:
                return poValue->boolVal != VARIANT_FALSE;
            case VT_DATE:
                return DateTime.FromOADate(poValue->date);
            default:
                throw new ArgumentException("Unsupported VARIANT type " + poValue->vt);
        }
    }

    /// <summary>
    /// A string is handed over as a new BSTR, which the host frees.
    /// </summary>
    private static unsafe void mhSetVariantValue(object poData, tagVARIANT* poValue)
    {
        if (poData is int)
        {
            poValue->vt   = VT_I4;
            poValue->lVal = (int)poData;
        }
        else if (poData is double)
        {
            poValue->vt     = VT_R8;
            poValue->dblVal = (double)poData;
        }
        else if (poData is bool)
        {
            poValue->vt      = VT_BOOL;
            poValue->boolVal = (bool)poData == true ? VARIANT_TRUE : VARIANT_FALSE;
        }
        else if (poData is DateTime)
        {
            poValue->vt   = VT_DATE;
            poValue->date = ((DateTime)poData).ToOADate();
        }
        else
        {
            poValue->vt      = VT_BSTR;
            poValue->bstrVal = Marshal.StringToBSTR(Convert.ToString(poData, CultureInfo.InvariantCulture));
        }
    }

    #endregion

    #region Core properties methods

    /// <summary>
    /// The PackageProperties property of that name, ignoring case, or null.
    /// </summary>
    private static unsafe PropertyInfo mhGetCoreProperty(char* bsAttribName)
    {
        return typeof(PackageProperties).GetProperty(new string(bsAttribName),
            BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
    }

    private unsafe int mhGetCorePropVal(char* bsAttribName, tagVARIANT* poValue)
    {
        PropertyInfo loProperty = mhGetCoreProperty(bsAttribName);

        if (loProperty == null)
        {
            return S_FALSE;
        }

        object loValue = loProperty.GetValue(moPackage.PackageProperties, BindingFlags.DoNotWrapExceptions, null, null, null);

        if (loValue == null)
        {
            return S_FALSE;
        }

        mhSetVariantValue(loValue, poValue);
        return S_OK;
    }

    private unsafe int mhSetCorePropVal(char* bsAttribName, tagVARIANT* roValue)
    {
        PropertyInfo loProperty = mhGetCoreProperty(bsAttribName);

        if (loProperty == null)
        {
            return S_FALSE;
        }

        object loValue = mhGetVariantValue(roValue);

        if (loProperty.PropertyType == typeof(string))
        {
            loValue = Convert.ToString(loValue, CultureInfo.InvariantCulture);
        }
        else
        {
            loValue = Convert.ToDateTime(loValue, CultureInfo.InvariantCulture);
        }

        loProperty.SetValue(moPackage.PackageProperties, loValue, BindingFlags.DoNotWrapExceptions, null, null, null);
        return S_OK;
    }

    #endregion

    #region Custom and app properties methods

    /// <summary>
    /// Custom properties are d:property elements matched by their name attribute, app properties
    /// are the elements of the app part matched by element name, both ignoring case. Returns null
    /// when the part or the property is missing.
    /// </summary>
    private static XmlNode mhSelectProperty(XmlDocument poDocument, XsltExtensionsContext poContext, string bsName, bool bCustomProp)
    {
        if (poDocument == null)
        {
            return null;
        }

        string lsFormat = bCustomProp == true ?
            "d:Properties/d:property[epdm:string-compare-ext(string(@name), {0}, true()) = 0]" :
            "a:Properties/a:*[epdm:string-compare-ext(local-name(), {0}, true()) = 0]";

        // An XPath literal can't escape its quote, so a name that holds a single quote is put
        // between double quotes.
        string lsLiteral = bsName.Contains("'") == true ? "\"" + bsName + "\"" : "'" + bsName + "'";

        return poDocument.SelectSingleNode(string.Format(lsFormat, lsLiteral), poContext);
    }

    /// <summary>
    /// The value of a custom property's vt: child, by its kind. Other kinds are read as text.
    /// </summary>
    private static object mhGetVTypeValue(XmlNode poValue)
    {
        switch (poValue.LocalName)
        {
            case "i4":
                return XmlConvert.ToInt32(poValue.InnerText);
            case "r8":
                return XmlConvert.ToDouble(poValue.InnerText);
            case "bool":
                return XmlConvert.ToBoolean(poValue.InnerText);
            case "filetime":
                return XmlConvert.ToDateTime(poValue.InnerText, XmlDateTimeSerializationMode.Local);
            default:
                return poValue.InnerText;
        }
    }

    /// <summary>
    /// Returns the vt: kind for the value and gives its text. Dates are written as UTC and read
    /// back as local time, as core dates are.
    /// </summary>
    private static string mhGetVTypeName(object poData, out string rsText)
    {
        if (poData is int)
        {
            rsText = XmlConvert.ToString((int)poData);
            return "i4";
        }

        if (poData is double)
        {
            rsText = XmlConvert.ToString((double)poData);
            return "r8";
        }

        if (poData is bool)
        {
            rsText = XmlConvert.ToString((bool)poData);
            return "bool";
        }

        if (poData is DateTime)
        {
            rsText = ((DateTime)poData).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            return "filetime";
        }

        rsText = (string)poData;
        return "lpwstr";
    }

    private unsafe int mhGetCustomOrAppPropVal(char* bsAttribName, tagVARIANT* poValue, bool bCustomProp)
    {
        PackagePart loPropsPart;
        XsltExtensionsContext loContext;
        XmlDocument loDocument = mhLoadPropertiesPart(bCustomProp, out loPropsPart, out loContext);
        XmlNode loNode = mhSelectProperty(loDocument, loContext, new string(bsAttribName), bCustomProp);

        if (loNode == null)
        {
            return S_FALSE;
        }

        if (bCustomProp == false)
        {
            mhSetVariantValue(loNode.InnerText, poValue);
            return S_OK;
        }

        XmlNode loValueNode = loNode.SelectSingleNode("vt:*", loContext);

        if (loValueNode == null)
        {
            return S_FALSE;
        }

        mhSetVariantValue(mhGetVTypeValue(loValueNode), poValue);
        return S_OK;
    }

    /// <summary>
    /// Writes the value into the part, so mhFlush saves it. A custom property that is not there is
    /// added with the next pid, in a new custom properties part if the package has none; an app
    /// property that is not there gives S_FALSE.
    /// </summary>
    private unsafe int mhSetCustomOrAppPropVal(char* bsAttribName, tagVARIANT* roValue, bool bCustomProp)
    {
        string lsName = new string(bsAttribName);
        string lsText;
        string lsVType = mhGetVTypeName(mhGetVariantValue(roValue), out lsText);
        PackagePart loPropsPart;
        XsltExtensionsContext loContext;
        XmlDocument loDocument = mhLoadPropertiesPart(bCustomProp, out loPropsPart, out loContext);

        if (loDocument == null && bCustomProp == true)
        {
            // A package without custom properties gets an empty custom properties part first.
            loPropsPart = moPackage.CreatePart(new Uri(csCustomPropertiesPartName, UriKind.Relative), csCustomPropertiesContentType);
            moPackage.CreateRelationship(loPropsPart.Uri, TargetMode.Internal, csCustomPropertiesRelType);

            using (Stream loStream = loPropsPart.GetStream(FileMode.Create, FileAccess.Write))
            using (XmlWriter loWriter = XmlWriter.Create(loStream))
            {
                loWriter.WriteStartElement("Properties", csCustomPropertiesNamespace);
                loWriter.WriteAttributeString("xmlns", "vt", null, csDocPropsVTypesNamespace);
                loWriter.WriteEndElement();
            }

            loDocument = mhLoadPropertiesPart(bCustomProp, out loPropsPart, out loContext);
        }

        XmlNode loNode = mhSelectProperty(loDocument, loContext, lsName, bCustomProp);

        if (loNode == null && bCustomProp == false)
        {
            return S_FALSE;
        }

        if (bCustomProp == false)
        {
            loNode.InnerText = lsText;
        }
        else
        {
            if (loNode == null)
            {
                int liPid = 1;

                foreach (XmlNode loPid in loDocument.SelectNodes("d:Properties/d:property/@pid", loContext))
                {
                    liPid = Math.Max(liPid, XmlConvert.ToInt32(loPid.Value));
                }

                XmlElement loProperty = loDocument.CreateElement("property", csCustomPropertiesNamespace);
                loProperty.SetAttribute("fmtid", csCustomPropertyFmtId);
                loProperty.SetAttribute("pid", XmlConvert.ToString(liPid + 1));
                loProperty.SetAttribute("name", lsName);
                loNode = loDocument.DocumentElement.AppendChild(loProperty);
            }

            loNode.InnerXml = string.Empty;
            loNode.AppendChild(loDocument.CreateElement("vt", lsVType, csDocPropsVTypesNamespace)).InnerText = lsText;
        }

        using (Stream loStream = loPropsPart.GetStream(FileMode.Create, FileAccess.Write))
        {
            loDocument.Save(loStream);
        }

        return S_OK;
    }

    #endregion

    #region Private attributes

    private const ushort VT_I4   = 3;
    private const ushort VT_R8   = 5;
    private const ushort VT_DATE = 7;
    private const ushort VT_BSTR = 8;
    private const ushort VT_BOOL = 11;

    private const short VARIANT_TRUE  = -1;
    private const short VARIANT_FALSE = 0;

    private const string csAppPropertiesRelType   = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";
    private const string csAppPropertiesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";
    private const string csCustomPropertyFmtId    = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
    private const string csCustomPropertiesPartName    = "/docProps/custom.xml";
    private const string csCustomPropertiesContentType = "application/vnd.openxmlformats-officedocument.custom-properties+xml";

    #endregion
}

#endregion
