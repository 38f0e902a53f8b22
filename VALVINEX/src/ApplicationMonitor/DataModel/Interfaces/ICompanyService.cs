/*
 * Company lookups: a term search that also takes a login, a term search over all companies, and a
 * check of an id and company name against a login.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface ICompanyService
    {
        Task<IEnumerable<ListItem>> SearchCompany(string term, string login);
        Task<bool> ValidateCompanyFromNavigationRow(int id, string login, string companyName);
        Task<IEnumerable<ListItem>> SearchAllCompany(string term);
    }
}
