// Does the native host's part with PackProps: opens a .docx or .xlsx, prints its custom property
// names and its Title, sets a custom property, flushes, reopens and prints that property.
// Usage: PackPropsExample PATH [NAME VALUE]

using System;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// The class is unsafe because the PackProps calls take char and tagVARIANT pointers.
/// </summary>
unsafe class Program
{
    static int Main(string[] args)
    {
        string lsPath = args[0];
        // Name and value are taken only when both follow the path: "PackPropsExample a.docx Owner"
        // has two arguments, so the name stays "Checked by".
        string lsName = args.Length > 2 ? args[1] : "Checked by";
        string lsValue = args.Length > 2 ? args[2] : "PackPropsExample";

        using (PackProps loProps = new PackProps())
        {
            // fixed pins each string, so its pointer stays valid for every call inside the block.
            fixed (char* lpPath = lsPath, lpName = lsName, lpCore = "Core", lpCustom = "CustomProperty", lpTitle = "Title")
            {
                Console.WriteLine("mhOpen: " + loProps.mhOpen(lpPath, false));

                StringCollection loNames = new StringCollection();
                Console.WriteLine("custom properties (" + loProps.mhGetAllProperties(lpCustom, loNames) + "): " + string.Join(", ", loNames.Cast<string>()));

                tagVARIANT loTitle = new tagVARIANT();
                int liResult = loProps.mhGetPropVal(lpCore, lpTitle, &loTitle);
                // The BSTR is read only when the call returns 0.
                Console.WriteLine("Title (" + liResult + "): " + (liResult == 0 ? Marshal.PtrToStringBSTR(loTitle.bstrVal) : "(none)"));

                // 8 is VT_BSTR, so the VARIANT's value is read from bstrVal.
                tagVARIANT loNew = new tagVARIANT { vt = 8, bstrVal = Marshal.StringToBSTR(lsValue) };
                Console.WriteLine("set " + lsName + " (" + loProps.mhSetPropVal(lpCustom, lpName, &loNew) + ")");
                // The BSTR is freed as soon as mhSetPropVal returns, so loNew must not be used
                // after this.
                Marshal.FreeBSTR(loNew.bstrVal);
                Console.WriteLine("mhFlush: " + loProps.mhFlush());

                Console.WriteLine("mhOpen read-only: " + loProps.mhOpen(lpPath, true));
                tagVARIANT loRead = new tagVARIANT();
                liResult = loProps.mhGetPropVal(lpCustom, lpName, &loRead);
                Console.WriteLine(lsName + " (" + liResult + "): " + (liResult == 0 ? Marshal.PtrToStringBSTR(loRead.bstrVal) : "(none)"));
                // mhClose's return value becomes the exit code, and the using block then disposes
                // loProps.
                return loProps.mhClose();
            }
        }
    }
}
