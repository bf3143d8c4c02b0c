namespace Pelteria.Communication
{
    /// <summary>The kinds of content that ResponseData.ParseContentType tells apart.</summary>
    public enum ContentTypes
    {
        /// <summary>
        /// Only TextHtml and TextPlain are pages; every other value is handled as a document.
        /// </summary>
        TextHtml,
        TextPlain,
        ApplicationPdf,
        MSWord,
        RTF,
        OpenDocument,
        OpenXmlDocument,
        OpenXmlPresentation,
        MSPowerPoint,
        OctetStream
    }
}
