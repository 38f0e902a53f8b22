// The generated halves of the code-section storages, which hold each tool's encrypted sections, are not in
// the repository. These halves stand in for them and hold no sections.
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    using System.Collections.Generic;

    partial class GeneratorCodeSectionsStorage
    {
        public void GetEncryptedCodeSection(int codeSectionIndex, out int keyIndex, out string base64EncryptedCodeSection, out string base64EncryptedSymetricKey)
        {
            keyIndex = -1;
            base64EncryptedCodeSection = null;
            base64EncryptedSymetricKey = null;
        }
    }

    internal partial class LauncherCodeSectionsStorage
    {
        public void GetEncryptedCodeSection(int codeSectionIndex, out int keyIndex, out string base64EncryptedCodeSection, out string base64EncryptedSymetricKey)
        {
            keyIndex = -1;
            base64EncryptedCodeSection = null;
            base64EncryptedSymetricKey = null;
        }

        public List<string> GetReferencedAssemblies() => new List<string>();
    }

    internal class EditorCodeSectionsStorage : LauncherCodeSectionsStorage
    {
    }

    internal class DocuGeneratorCodeSectionsStorage : LauncherCodeSectionsStorage
    {
    }

    internal class QualityApproverCodeSectionsStorage : LauncherCodeSectionsStorage
    {
    }
}
