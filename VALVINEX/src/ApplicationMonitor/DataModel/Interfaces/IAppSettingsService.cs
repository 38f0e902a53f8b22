/*
 * Declares one generic call that takes a section path key and a value of any type.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IAppSettingsService
    {
        void AddOrUpdateAppSetting<T>(string sectionPathKey, T value);
    }
}
