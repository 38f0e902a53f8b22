/*
 * Manages attribute templates that belong to object templates, along with dictionaries and
 * reusable user attribute templates. Attributes can be added one at a time or copied in bulk from
 * a user template.
 */
using System;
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
        /// <summary>
        /// Copies the chosen attribute templates from user templates into the object template and
        /// reports the outcome as an ApplyAttributesTemplateResult.
        /// </summary>
        Task<ApplyAttributesTemplateResult> AddAttributesFromUserTemplateAsync(int objTemplateId, int[] attributeTemplateIds);
        Task<AttTemplateDto> AddAttributeTemplate(int objTemplateId, AttTemplateDto template);
        /// <summary>
        /// The caller passes a validate callback that is given the AttTemplateDto.
        /// </summary>
        Task<AttTemplateDto> UpdateAttributeTemplate(int id, AttTemplateDto template, Action<AttTemplateDto> validate);
        Task RemoveAttributeTemplate(int id);
        Task ChangeDisplayOrder(DisplayOrderItem[] orders);
        /// <summary>
        /// Lookup within an object template uses both name and display name.
        /// </summary>
        Task<ListItem> FindAttribute(int objTemplateId, string name, string displayName);
        /// <summary>
        /// Returns synchronously, unlike the other template calls.
        /// </summary>
        IEnumerable<ListItem> GetUserTemplates();
        Task CreateUserTemplateAsync(CreateUserAttributesTemplateDto dto);
        Task<IEnumerable<AttTemplateDto>> GetUserTemplateAttributesAsync(int templateId);
        Task RemoveTemplateAsync(int templateId);
    }
}
