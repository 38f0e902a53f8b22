/*
 * Holds a piece of source text with the names of the assemblies it references.
 */
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    using System.Collections.Generic;

    internal class CodeSection
    {
        public string Source { get; set; }

        public List<string> ReferencedAssemblies { get; set; }
    }
}
