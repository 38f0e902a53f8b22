/*
 * Empty marker interface for a user's common configuration; it declares no members.
 */
namespace VALVINEX.Common.Configuration
{
    public interface ICommonUserConfiguration
    {
    }
}
