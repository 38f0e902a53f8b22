/*
 * Gives the generator code-section storage a fixed list of five framework assembly file names, as
 * part of its ICodeSectionsStorage implementation.
 */
using System.Collections.Generic;

namespace VALVINEX.Common.Utils.IntegrityCheckSupport {
    partial class GeneratorCodeSectionsStorage : ICodeSectionsStorage {
        public List<string> GetReferencedAssemblies() {
            return new List<string>(5) { "mscorlib.dll", "System.dll", "System.Core.dll", "System.Xml.dll", "PresentationFramework.dll" };
        }
    }
}
