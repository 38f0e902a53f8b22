/*
 * Finds companies by name, either among all companies or only among those that own a project
 * visible to a login. VisibleCompaniesAsync builds the restricted query, SearchAsync adds the
 * optional name filter and runs it, and the public methods combine the two.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class CompanyService : ICompanyService
    {
        private readonly AppDbContext _context;

        public CompanyService(AppDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Companies of the projects the user may see.
        /// </summary>
        private async Task<IQueryable<Company>> VisibleCompaniesAsync(string login)
        {
            // The query is not run here; it runs when a caller enumerates it, and it keeps a
            // company when any visible project carries its Id as CompanyId.
            var projects = await ProjectService.VisibleProjectsAsync(_context, p => p.Logon.Login == login);
            return _context.Companies.Where(c => projects.Any(p => p.CompanyId == c.Id));
        }

        private static async Task<IEnumerable<ListItem>> SearchAsync(IQueryable<Company> companies, string term)
        {
            // A null term keeps every company; otherwise both sides are lowered, so term "AC"
            // matches the name "Acme".
            var text = term?.ToLower();
            return await companies.Where(c => text == null || c.Name.ToLower().Contains(text)).OrderBy(c => c.Name)
                .Select(c => new ListItem { Id = c.Id, Name = c.Name }).ToListAsync();
        }

        public async Task<IEnumerable<ListItem>> SearchCompany(string term, string login)
        {
            return await SearchAsync(await VisibleCompaniesAsync(login), term);
        }

        public async Task<bool> ValidateCompanyFromNavigationRow(int id, string login, string companyName)
        {
            // True only when one visible company has both this Id and this Name; an unknown id, a
            // hidden company or another name gives false.
            return await (await VisibleCompaniesAsync(login)).AnyAsync(c => c.Id == id && c.Name == companyName);
        }

        public async Task<IEnumerable<ListItem>> SearchAllCompany(string term)
        {
            // Unlike SearchCompany, no login restriction applies here.
            return await SearchAsync(_context.Companies, term);
        }
    }
}
