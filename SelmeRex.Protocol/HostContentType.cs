namespace SelmeRex.Protocol;

/// <summary>
/// The kinds of content that ResponseData.ParseContentType tells apart.
/// </summary>
public enum HostContentType
{
    /// <summary>
    /// Values are implicit from 0 upward, so inserting or reordering members renumbers them.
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
