// Stand-in for the CAD maker's Document Manager interop, which can't be had here: only what
// wpfThumbnailCreator calls. Its licence check refuses every key, so no document is ever opened
// through it, and part, assembly and drawing files show their extension's default image.

namespace SolidWorks.Interop.swdocumentmgr
{
    /// <summary>
    /// A part, assembly or drawing file opened through the Document Manager.
    /// </summary>
    public interface IDocument
    {
        string DefaultConfigurationName { get; }

        /// <summary>
        /// The PNG preview of that configuration, or null when it has none.
        /// </summary>
        byte[] GetPreviewPng(string configuration);

        void Close();
    }

    public sealed class DocumentManager
    {
        private DocumentManager()
        {
        }

        /// <summary>
        /// Checks the licence key and answers null when it is refused: this stand-in refuses every key.
        /// </summary>
        public static DocumentManager Open(string licenseKey)
        {
            return null;
        }

        /// <summary>
        /// Never reached here, since Open gives no DocumentManager.
        /// </summary>
        public IDocument OpenDocument(string path, bool readOnly)
        {
            throw new System.NotSupportedException("The Document Manager is not available.");
        }
    }
}
