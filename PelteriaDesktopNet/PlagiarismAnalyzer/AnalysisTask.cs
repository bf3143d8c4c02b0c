using Pelteria.NetCore.Dto;
using System.Net;
using System.Text;

namespace Pelteria.PlagiarismAnalyzer
{
    public enum AnalysisExecutionStatus
    {
        NA,
        NotStarted,
        Idle,
        Running,
        Aborting,
        Stopped
    }

    /// <summary>A text to analyse and, once it ran, its analysis.</summary>
    public class AnalysisTask
    {
        public Guid Uuid { get; set; } = Guid.NewGuid();
        public string Content { get; set; }
        public string FileFullPath { get; set; }
        public string OriginalFileNameOnly { get; set; }
        public AnalysisExecutionStatus Status { get; set; } = AnalysisExecutionStatus.NotStarted;
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public Analysis Analysis { get; set; }

        public static AnalysisTask OfText(string text)
        {
            return new AnalysisTask() { Content = text };
        }
    }

    public class Analysis
    {
        public double? SuspicionsPercent { get; set; }
        public AnalysisResult Result { get; set; }
        public AnalysisSettingsDto Config { get; set; }
        public AnalysisStats Stats { get; set; } = new AnalysisStats();
    }

    /// <summary>A passage of the analysed text (Start to End) found in a source as SourceText.</summary>
    public class AnalysisPassage
    {
        public int Start { get; set; }
        public int End { get; set; }
        public string Text { get; set; }
        public string SourceText { get; set; }
    }

    /// <summary>A document or page that shares passages with the analysed text, and the share of the text's word pairs it holds.</summary>
    public class AnalysisSource
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public double Percent { get; set; }
        public bool Include { get; set; } = true;
        public List<AnalysisPassage> Passages { get; set; } = new List<AnalysisPassage>();
    }

    public class AnalysisResult
    {
        public string Text { get; set; }
        public List<AnalysisSource> Sources { get; set; } = new List<AnalysisSource>();
        /// <summary>
        /// With 1, any source holding a passage counts. With 0, included sources with no passages
        /// count too.
        /// </summary>
        public int MinOccurrencesToIncludeInReport { get; set; } = 1;
        public Services.AIDetectionService.AIDetectionStatusEnum AIDetectionStatus { get; set; }
        public double? AIProbability { get; set; }

        /// <summary>The sources that count: included, with at least the minimum number of passages.</summary>
        public IEnumerable<AnalysisSource> ReportedSources()
        {
            // Include and the passage minimum must both hold.
            return Sources.Where(s => s.Include && s.Passages.Count >= MinOccurrencesToIncludeInReport);
        }

        /// <summary>The share of the text's letters and digits that stand in the passages of the sources that count.</summary>
        public double ComputeSuspicionsPercent()
        {
            // Passages index into Text as half-open Start to End. An End past Text.Length throws.
            // Overlaps are counted once through the flags.
            var covered = new bool[Text.Length];
            foreach (var passage in ReportedSources().SelectMany(s => s.Passages))
            {
                for (int i = passage.Start; i < passage.End; i++)
                    covered[i] = true;
            }
            int letters = Text.Count(char.IsLetterOrDigit);
            if (letters == 0)
                return 0;
            // Only letters and digits count on both sides. In "ab cd" a passage 0 to 2 covers 2 of
            // 4, giving 50. The result is rounded to 2 decimals.
            return Math.Round(100.0 * Enumerable.Range(0, Text.Length).Count(i => covered[i] && char.IsLetterOrDigit(Text[i])) / letters, 2);
        }

        /// <summary>The report: the suspicion, the text with the suspicious passages marked (with their sources' URLs where the settings ask for it), and the sources.</summary>
        public string GenerateHtmlReport()
        {
            bool referencesInText = Util.GlobalParameters.Config?.IncorporarReferenciasNoTexto ?? false;
            // A passage found in several sources appears once per source, sorted by Start.
            var passages = ReportedSources().SelectMany(s => s.Passages.Select(p => (p, s.Url))).OrderBy(x => x.p.Start).ToList();
            var html = new StringBuilder("<html><body><h1>Pelteria</h1>");
            html.Append($"<p>Suspicious: {ComputeSuspicionsPercent()}%</p><p>");
            int position = 0;
            foreach (var (passage, url) in passages.Where(x => x.p.Start >= 0))
            {
                // A passage starting inside one already marked is skipped whole, so text is never
                // repeated and its URL is not shown.
                if (passage.Start < position)
                    continue;
                // Text and URLs are HTML-encoded before going into the markup.
                html.Append(WebUtility.HtmlEncode(Text[position..passage.Start]));
                html.Append("<mark>").Append(WebUtility.HtmlEncode(Text[passage.Start..passage.End])).Append("</mark>");
                if (referencesInText)
                    html.Append(" [").Append(WebUtility.HtmlEncode(url)).Append(']');
                position = passage.End;
            }
            html.Append(WebUtility.HtmlEncode(Text[position..])).Append("</p><h2>Sources</h2><ul>");
            foreach (var source in ReportedSources())
                html.Append($"<li>{WebUtility.HtmlEncode(source.Url)}: {source.Percent}%, {source.Passages.Count} passages</li>");
            return html.Append("</ul></body></html>").ToString();
        }
    }
}
