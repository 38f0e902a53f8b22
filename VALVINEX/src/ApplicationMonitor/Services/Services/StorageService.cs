/*
 * Manages the attribute templates of object templates, their display order, and their value lists,
 * which are data dictionaries linked through an attribute's Domain name. New and copied attributes
 * are appended after the highest display order of their target. Each copy gets its own new
 * dictionary, so editing one list never changes another. A user template wraps a fresh ObjTemplate
 * holding copied attributes, and applying it to another object template skips attributes whose
 * name already exists there. Each public method stages its changes on the context and saves once
 * at its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class StorageService : IStorageService
    {
        private readonly AppDbContext _context;

        public StorageService(AppDbContext context)
        {
            _context = context;
        }

        public async Task<IEnumerable<AttTemplateDto>> GetAttributesAsync(int templateId)
        {
            // Ordering by Id breaks ties between equal display orders, so the list order is
            // stable.
            var attributes = await _context.AttTemplates.Where(a => a.ObjTemplateId == templateId)
                .OrderBy(a => a.DisplayOrder).ThenBy(a => a.Id).ToListAsync();
            return attributes.Select(ToDto).ToList();
        }

        public async Task<IEnumerable<DictionaryDto>> GetDictionary(string domain)
        {
            // Throws NotFoundEntityException when no dictionary has this name; values are returned
            // in their stored display order.
            var dictionary = await _context.DataDictionaries.Include(d => d.Values).FirstOrDefaultAsync(d => d.Name == domain)
                ?? throw new NotFoundEntityException("Dictionary is not found");
            return dictionary.Values.OrderBy(v => v.DisplayOrder).Select(v => new DictionaryDto { Id = v.Id, Value = v.Value }).ToList();
        }

        public async Task<ApplyAttributesTemplateResult> AddAttributesFromUserTemplateAsync(int objTemplateId, int[] attributeTemplateIds)
        {
            // This list also grows as copies are added, so a second selected source with the same
            // name is skipped as well.
            var names = await AttributesOf(objTemplateId).Select(a => a.Name).ToListAsync();
            var order = await NextDisplayOrderAsync(objTemplateId);
            var result = new ApplyAttributesTemplateResult();
            // Sources keep their relative order, and ids not found are ignored; if the target's
            // highest order is 4, two copies get 5 and 6.
            foreach (var source in await _context.AttTemplates.Where(a => attributeTemplateIds.Contains(a.Id)).OrderBy(a => a.DisplayOrder).ToListAsync())
            {
                if (names.Contains(source.Name))
                {
                    result.Skipped.Add(source.Name);
                    continue;
                }
                // The copy carries the source's display order, which the next lines replace.
                var copy = await CopyAsync(source);
                copy.ObjTemplateId = objTemplateId;
                copy.DisplayOrder = order++;
                _context.AttTemplates.Add(copy);
                names.Add(source.Name);
                result.Added.Add(source.Name);
            }
            await _context.SaveChangesAsync();
            return result;
        }

        public async Task<AttTemplateDto> AddAttributeTemplate(int objTemplateId, AttTemplateDto template)
        {
            // The order is computed before the fields are set; the new attribute has no stored Id
            // yet, so the name check in ApplyAsync compares it against every stored attribute of
            // the template.
            var attribute = new AttTemplate { ObjTemplateId = objTemplateId, DisplayOrder = await NextDisplayOrderAsync(objTemplateId) };
            await ApplyAsync(attribute, template);
            _context.AttTemplates.Add(attribute);
            await _context.SaveChangesAsync();
            return ToDto(attribute);
        }

        public async Task<AttTemplateDto> UpdateAttributeTemplate(int id, AttTemplateDto template, Action<AttTemplateDto> validate)
        {
            var attribute = await _context.AttTemplates.FindAsync(id) ?? throw new NotFoundEntityException("Attribute is not found");
            // The callback sees the stored state before any change and can throw to stop the
            // update; null skips it.
            validate?.Invoke(ToDto(attribute));
            await ApplyAsync(attribute, template);
            await _context.SaveChangesAsync();
            return ToDto(attribute);
        }

        public async Task RemoveAttributeTemplate(int id)
        {
            var attribute = await _context.AttTemplates.FindAsync(id) ?? throw new NotFoundEntityException("Attribute is not found");
            // The attribute's value dictionary is deleted in the same save as the attribute.
            _context.DataDictionaries.RemoveRange(_context.DataDictionaries.Where(d => d.Name == attribute.Domain));
            _context.AttTemplates.Remove(attribute);
            await _context.SaveChangesAsync();
        }

        public async Task ChangeDisplayOrder(DisplayOrderItem[] orders)
        {
            var ids = orders.Select(o => o.Id).ToList();
            foreach (var attribute in await _context.AttTemplates.Where(a => ids.Contains(a.Id)).ToListAsync())
                attribute.DisplayOrder = orders.First(o => o.Id == attribute.Id).DisplayOrder;
            await _context.SaveChangesAsync();
        }

        public async Task<ListItem> FindAttribute(int objTemplateId, string name, string displayName)
        {
            // A null argument disables its condition; with both null nothing matches and null is
            // returned.
            var attribute = await AttributesOf(objTemplateId)
                .FirstOrDefaultAsync(a => (name != null && a.Name == name) || (displayName != null && a.DisplayName == displayName));
            return attribute == null ? null : new ListItem(attribute.Id, attribute.Name);
        }

        public IEnumerable<ListItem> GetUserTemplates()
        {
            return _context.UserAttributesTemplates.OrderBy(t => t.Name).Select(t => new ListItem(t.Id, t.Name)).ToList();
        }

        public async Task CreateUserTemplateAsync(CreateUserAttributesTemplateDto dto)
        {
            // The new ObjTemplate and the copied attributes attached to it are saved together with
            // the template.
            var template = new UserAttributesTemplate { Name = dto.Name, ObjTemplate = new ObjTemplate() };
            // A null id list yields a template with no attributes.
            var ids = dto.AttributeIds ?? Array.Empty<int>();
            foreach (var source in await _context.AttTemplates.Where(a => ids.Contains(a.Id)).OrderBy(a => a.DisplayOrder).ToListAsync())
                template.ObjTemplate.Attributes.Add(await CopyAsync(source));
            _context.UserAttributesTemplates.Add(template);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<AttTemplateDto>> GetUserTemplateAttributesAsync(int templateId)
        {
            var template = await _context.UserAttributesTemplates.FindAsync(templateId) ?? throw new NotFoundEntityException("Template is not found");
            return await GetAttributesAsync(template.ObjTemplateId);
        }

        public async Task RemoveTemplateAsync(int templateId)
        {
            var template = await _context.UserAttributesTemplates.FindAsync(templateId) ?? throw new NotFoundEntityException("Template is not found");
            // Left as a query, so the dictionary filter below uses it as a subquery instead of
            // loading the domains first.
            var domains = AttributesOf(template.ObjTemplateId).Select(a => a.Domain);
            _context.DataDictionaries.RemoveRange(_context.DataDictionaries.Where(d => domains.Contains(d.Name)));
            _context.ObjTemplates.Remove(await _context.ObjTemplates.FindAsync(template.ObjTemplateId));
            await _context.SaveChangesAsync();
        }

        private IQueryable<AttTemplate> AttributesOf(int objTemplateId) => _context.AttTemplates.Where(a => a.ObjTemplateId == objTemplateId);

        private async Task<int> NextDisplayOrderAsync(int objTemplateId)
        {
            // An empty template gives null, then -1, then 0; a highest order of 4 gives 5.
            return (await AttributesOf(objTemplateId).MaxAsync(a => (int?)a.DisplayOrder) ?? -1) + 1;
        }

        /// <summary>
        /// Sets the fields the body sent; list values go into the attribute's own dictionary.
        /// </summary>
        private async Task ApplyAsync(AttTemplate attribute, AttTemplateDto dto)
        {
            // Only fields marked as sent are written, so a partial body leaves the other fields
            // unchanged.
            if (dto.IsChanged(nameof(dto.Name)))
                attribute.Name = dto.Name;
            if (dto.IsChanged(nameof(dto.DisplayName)))
                attribute.DisplayName = dto.DisplayName;
            if (dto.IsChanged(nameof(dto.Type)))
                attribute.Type = dto.Type;
            if (dto.IsChanged(nameof(dto.IsRequired)))
                attribute.IsRequired = dto.IsRequired;
            if (dto.IsChanged(nameof(dto.IsHidden)))
                attribute.IsHidden = dto.IsHidden;
            if (dto.IsChanged(nameof(dto.DefaultValue)))
                attribute.DefaultValue = dto.DefaultValue;
            // Null keeps the current list, while an empty list replaces it with no values.
            if (dto.Values != null)
                await SetValuesAsync(attribute, dto.Values);
            // Runs after the name is set, so the name about to be stored is the one checked; the
            // attribute's own row is excluded.
            if (await AttributesOf(attribute.ObjTemplateId).AnyAsync(a => a.Id != attribute.Id && a.Name == attribute.Name))
                throw new BusinesException("Attribute with this name already exists");
        }

        private async Task SetValuesAsync(AttTemplate attribute, IEnumerable<string> values)
        {
            var dictionary = await _context.DataDictionaries.Include(d => d.Values).FirstOrDefaultAsync(d => d.Name == attribute.Domain);
            if (dictionary == null)
            {
                // A new GUID in "N" format becomes both the dictionary name and the attribute's
                // Domain, which links the two.
                dictionary = new DataDictionary { Name = attribute.Domain = Guid.NewGuid().ToString("N") };
                _context.DataDictionaries.Add(dictionary);
            }
            // The whole list is replaced, and each value's position becomes its DisplayOrder: 0,
            // 1, 2 and so on.
            dictionary.Values = values.Select((v, i) => new DataDictionaryValue { Value = v, DisplayOrder = i }).ToList();
        }

        private async Task<AttTemplate> CopyAsync(AttTemplate source)
        {
            var copy = new AttTemplate
            {
                Name = source.Name,
                DisplayName = source.DisplayName,
                Type = source.Type,
                IsRequired = source.IsRequired,
                IsHidden = source.IsHidden,
                DefaultValue = source.DefaultValue,
                DisplayOrder = source.DisplayOrder
            };
            // The copy has no Domain yet, so SetValuesAsync always creates a new dictionary for
            // it, filled with the source's values in their original order.
            if (source.Domain != null)
                await SetValuesAsync(copy, await _context.DataDictionaries.Where(d => d.Name == source.Domain)
                    .SelectMany(d => d.Values).OrderBy(v => v.DisplayOrder).Select(v => v.Value).ToListAsync());
            return copy;
        }

        private static AttTemplateDto ToDto(AttTemplate a) => new AttTemplateDto
        {
            Id = a.Id,
            Name = a.Name,
            DisplayName = a.DisplayName,
            Type = a.Type,
            IsRequired = a.IsRequired,
            IsHidden = a.IsHidden,
            DefaultValue = a.DefaultValue,
            DisplayOrder = a.DisplayOrder,
            Domain = a.Domain
        };
    }
}
