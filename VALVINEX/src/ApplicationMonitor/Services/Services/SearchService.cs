/*
 * Runs a case-insensitive search across the projects a user may see. For each kind in scope
 * (orders, packages, projects, in that fixed order) it builds one EF query, and every query is
 * limited by the same visible-project query. The queries are then paged as one concatenated list.
 * Each kind costs a count query, plus a page query when part of the requested window falls inside
 * that kind. TotalCount is always the sum of all the counts, even for kinds that add no items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Search;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Finds the phrase, case-insensitively, in orders (number, attribute values), packages (number, name, attribute
    /// values) and projects (name, short name) of the projects the user may see; scope "orders", "packages" or
    /// "projects" narrows the search to one kind, an empty scope searches all. Results are paged across the kinds.
    /// </summary>
    public class SearchService : ISearchService
    {
        private readonly AppDbContext _context;

        public SearchService(AppDbContext context)
        {
            _context = context;
        }

        public async Task<SearchResult> Search(string userId, string phrase, string scope, int? companyId, int? projectId, int offset, int limit)
        {
            // A null phrase is treated as empty text. The phrase is trimmed and lowered once here,
            // and each column is lowered in SQL, which makes the match case-insensitive.
            var text = (phrase ?? "").Trim().ToLower();
            // The optional company and project filters narrow the visible projects. The result
            // stays a query, so it is embedded into the order and package queries as a subquery.
            var projects = (await ProjectService.VisibleProjectsAsync(_context, p => p.Logon.Login == userId))
                .Where(p => (companyId == null || p.CompanyId == companyId) && (projectId == null || p.Id == projectId));
            var queries = new List<IQueryable<SearchResultItem>>();
            // The number must equal the whole phrase, so "42" finds order 42 but not 142.
            // Attribute values only need to contain the phrase.
            if (InScope(scope, "orders"))
                queries.Add(_context.Orders.Where(o => !o.IsRemoved && projects.Any(p => p.Id == o.ProjectId)
                        && (o.Number.ToString() == text || o.Values.Any(v => v.Value.ToLower().Contains(text))))
                    .OrderBy(o => o.ProjectId).ThenBy(o => o.Number)
                    .Select(o => new SearchResultItem { Type = "order", Id = o.Id, Number = o.Number, Name = o.OrderType.Name, ProjectId = o.ProjectId, Project = o.Project.Name }));
            if (InScope(scope, "packages"))
                queries.Add(_context.Packages.Where(k => !k.IsRemoved && projects.Any(p => p.Id == k.ProjectId)
                        && (k.Number.ToString() == text || k.Name.ToLower().Contains(text) || k.Values.Any(v => v.Value.ToLower().Contains(text))))
                    .OrderBy(k => k.ProjectId).ThenBy(k => k.Number)
                    .Select(k => new SearchResultItem { Type = "package", Id = k.Id, Number = k.Number, Name = k.Name, ProjectId = k.ProjectId, Project = k.Project.Name }));
            if (InScope(scope, "projects"))
                queries.Add(projects.Where(p => p.Name.ToLower().Contains(text) || p.ShortName.ToLower().Contains(text))
                    .OrderBy(p => p.Name).ThenBy(p => p.Id)
                    .Select(p => new SearchResultItem { Type = "project", Id = p.Id, Name = p.Name, ProjectId = p.Id, Project = p.Name }));

            // Worked example: 30 matching orders, 50 packages, offset 40, limit 20. For orders,
            // skip is 40, which is not below 30, so nothing is added and the total becomes 30. For
            // packages, skip is 40 − 30 = 10, so package items 10 to 29 are added and the total
            // becomes 80. For projects, skip is 0 but the page is already full, so only the count
            // is added.
            var result = new SearchResult();
            foreach (var query in queries)
            {
                var count = await query.CountAsync();
                var skip = Math.Max(0, offset - result.TotalCount);
                if (skip < count && result.Items.Count < limit)
                    result.Items.AddRange(await query.Skip(skip).Take(limit - result.Items.Count).ToListAsync());
                result.TotalCount += count;
            }
            return result;
        }

        /// <summary>
        /// A null or empty scope matches every kind. Otherwise the kind name must match, ignoring
        /// case.
        /// </summary>
        private static bool InScope(string scope, string kind) => string.IsNullOrEmpty(scope) || string.Equals(scope, kind, StringComparison.OrdinalIgnoreCase);
    }
}
