using System.Collections.Generic;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IBusinessRuleService
    {
        Task<List<AttributeDto>> GetOrdersAttributesAsync(int[] orderIds);
        Task<List<StringItemWithRemoved>> GetOrdersAttributeValuesAsync(int[] orderIds, string attributeName, int attributeType);
        Task<List<StringItemWithRemoved>> GetOrdersStatusesAsync(int[] orderIds);
        Task<List<ListItemWithRemoved>> GetOrdersUsersAsync(int[] orderIds);
    }
}
