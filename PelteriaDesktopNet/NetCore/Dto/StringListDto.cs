/*
 * Wraps a string list under Value; left unset, it is null.
 */
using System.Collections.Generic;

namespace Pelteria.NetCore.Dto
{
    public class StringListDto
    {
        public List<string> Value { get; set; }
    }
}
