/*
 * Declares storage that returns, for a code section index, a key index plus the Base64 encrypted
 * section and symmetric key, and lists referenced assemblies as strings.
 */
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    using System.Collections.Generic;

    internal interface ICodeSectionsStorage
    {
        void GetEncryptedCodeSection(int codeSectionIndex, out int keyIndex, out string base64EncryptedCodeSection, out string base64EncryptedSymetricKey);

        List<string> GetReferencedAssemblies();
    }
}
