// Stand-in for the PackageDigitalSignatureManager and VerifyResult of WindowsBase, which
// NuGet's System.IO.Packaging does not have: only what PackProps.mhOpen uses. IsSigned is read
// from the package's relationships; XML signatures can't be checked here, so VerifySignatures
// never answers Success for a signed package.

namespace System.IO.Packaging
{
    public enum VerifyResult
    {
        Success,
        InvalidSignature,
        NotSigned
    }

    public class PackageDigitalSignatureManager
    {
        private const string csOriginRelType    = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        private const string csSignatureRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";

        private readonly Package moPackage;

        public PackageDigitalSignatureManager(Package poPackage)
        {
            moPackage = poPackage;
        }

        /// <summary>
        /// True when the package's digital-signature origin part has at least one signature
        /// relationship.
        /// </summary>
        public bool IsSigned
        {
            get
            {
                foreach (PackageRelationship loOrigin in moPackage.GetRelationshipsByType(csOriginRelType))
                {
                    Uri loOriginUri = PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), loOrigin.TargetUri);

                    if (moPackage.PartExists(loOriginUri) == true)
                    {
                        foreach (PackageRelationship loSignature in moPackage.GetPart(loOriginUri).GetRelationshipsByType(csSignatureRelType))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The signatures can't be verified here: a signed package answers InvalidSignature.
        /// </summary>
        public VerifyResult VerifySignatures(bool bExitOnFailure)
        {
            return IsSigned == true ? VerifyResult.InvalidSignature : VerifyResult.NotSigned;
        }
    }
}
