using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

using SolidWorks.Interop.swdocumentmgr;

namespace wpfPreviewFlowControl
{
    /// <summary>
    /// Makes the thumbnails of the preview control: image files decoded at DesiredSize's width, the
    /// previews of part, assembly and drawing files through the Document Manager, and the default
    /// image of each file extension for any other file, or a part, assembly or drawing without a
    /// preview. Folders, and files whose extension has no default image, have no thumbnail (null),
    /// so the control falls back to its defaults.
    /// </summary>
    public class wpfThumbnailCreator
    {
        private static readonly string[] imageExtensions = { ".bmp", ".gif", ".jpeg", ".jpg", ".png", ".tif", ".tiff" };

        private static readonly string[] documentManagerExtensions = { ".sldprt", ".sldasm", ".slddrw" };

        /// <summary>
        /// Default images by file extension (".txt"), filled by the control's constructor. Keys
        /// match ignoring case.
        /// </summary>
        public Dictionary<string, BitmapSource> defaultFileBitmapSources = new Dictionary<string, BitmapSource>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The size, in pixels, of thumbnails: they are decoded at its width, keeping their shape.
        /// </summary>
        public System.Drawing.Size DesiredSize { get; set; }

        /// <summary>
        /// The default image of the path's extension, or null.
        /// </summary>
        public BitmapSource GetDefaultFileBitmapSource(string filePath)
        {
            BitmapSource defaultBitmapSource;
            defaultFileBitmapSources.TryGetValue(Path.GetExtension(filePath), out defaultBitmapSource);
            return defaultBitmapSource;
        }

        /// <summary>
        /// The thumbnail of the file, else its extension's default image, or null.
        /// </summary>
        /// <param name="configuration">Configuration (or DisplayState) whose preview a part, assembly or drawing shows; its default one when null or empty.</param>
        public BitmapSource GetPreviewBitmapSource(string filePath, string configuration)
        {
            string extension = Path.GetExtension(filePath).ToLowerInvariant();

            if (Array.IndexOf(imageExtensions, extension) >= 0)
            {
                using (FileStream imageStream = File.OpenRead(filePath))
                {
                    return DecodeAtDesiredSize(imageStream);
                }
            }

            BitmapSource previewBitmapSource = null;

            if (Array.IndexOf(documentManagerExtensions, extension) >= 0)
            {
                previewBitmapSource = GetDocumentPreviewBitmapSource(filePath, configuration);
            }

            if (previewBitmapSource == null && !Directory.Exists(filePath))
            {
                previewBitmapSource = GetDefaultFileBitmapSource(filePath);
            }

            return previewBitmapSource;
        }

        private BitmapSource GetDocumentPreviewBitmapSource(string filePath, string configuration)
        {
            // null when the Document Manager refuses the licence key
            DocumentManager documentManager = DocumentManager.Open(SwVersion.SwDocumentManagerLicenseKey());
            if (documentManager == null)
            {
                return null;
            }

            IDocument document = documentManager.OpenDocument(filePath, true);
            if (document == null)
            {
                return null;
            }

            try
            {
                byte[] previewPng = document.GetPreviewPng(string.IsNullOrEmpty(configuration) ? document.DefaultConfigurationName : configuration);
                if (previewPng == null)
                {
                    return null;
                }

                using (MemoryStream previewStream = new MemoryStream(previewPng))
                {
                    return DecodeAtDesiredSize(previewStream);
                }
            }
            finally
            {
                document.Close();
            }
        }

        private BitmapSource DecodeAtDesiredSize(Stream imageStream)
        {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // decode now, so the stream can be closed
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            // with one side set, the other follows the image's aspect ratio
            bitmapImage.DecodePixelWidth = DesiredSize.Width;
            bitmapImage.StreamSource = imageStream;
            bitmapImage.EndInit();
            bitmapImage.Freeze();
            return bitmapImage;
        }
    }
}
