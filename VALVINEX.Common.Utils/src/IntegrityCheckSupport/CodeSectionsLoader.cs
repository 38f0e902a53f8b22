namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    using System;

    internal static class CodeSectionsLoader
    {
        /// <summary>
        /// Gives null when the storage holds no section for the id. Stored sections are encrypted
        /// and this build carries no decoder for them, so a stored one is refused.
        /// </summary>
        public static CodeSection GetCodeSectionToExecute(int targetSectionId, ICodeSectionsStorage storage)
        {
            storage.GetEncryptedCodeSection(targetSectionId, out _, out var base64EncryptedCodeSection, out _);
            if (string.IsNullOrEmpty(base64EncryptedCodeSection))
            {
                return null;
            }
            throw new NotSupportedException("Stored code sections are encrypted and are not decoded by this build.");
        }
    }
}
