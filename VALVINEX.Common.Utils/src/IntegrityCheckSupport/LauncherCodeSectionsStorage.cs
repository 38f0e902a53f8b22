/*
 * Declares a partial class implementing ICodeSectionsStorage, constructed without arguments.
 */
namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    internal partial class LauncherCodeSectionsStorage : ICodeSectionsStorage
    {
        /// <summary>
        /// Does no work, so fields keep their default values.
        /// </summary>
        public LauncherCodeSectionsStorage()
        {
            
        }
    }
}
