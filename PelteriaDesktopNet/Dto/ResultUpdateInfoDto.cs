/*
 * Batch of report edits for one analysis: reference updates keyed by a string and an optional
 * minimum occurrence count.
 */
using System;
using System.Collections.Generic;

namespace Pelteria.Dto
{
    public class ResultUpdateInfoDto
    {
        public Guid? AnalysisUuid { get; set; }
        public Dictionary<string, ReferecesUpdateDto> ReferencesToUpdate { get; set; }
        public int? MinOccurrencesToIncludeInReport { get; set; }
    }
}
