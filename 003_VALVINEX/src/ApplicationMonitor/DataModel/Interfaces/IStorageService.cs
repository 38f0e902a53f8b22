using System.Collections.Generic;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IStorageService
    {
        Task<IEnumerable<AttTemplateDto>> GetAttributesAsync(int templateId);
        Task<IEnumerable<DictionaryDto>> GetDictionary(string domain);
    }
}
