/*
 * Asks for the text in Content to be analyzed, with an optional file path; [Required] marks
 * Content for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelteria.Dto
{
    public class StartAnalysisRequestDto : BaseRequestDto
    {
        [Required]
        public string Content { get; set; }
        public string FilePath { get; set; }
    }
}
