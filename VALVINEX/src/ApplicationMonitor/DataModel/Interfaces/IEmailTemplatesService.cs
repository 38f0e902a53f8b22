/*
 * Supplies raw template text as strings, and three images as streams, for building email and
 * in-app messages about orders, users, projects, business rules and notification settings. Every
 * string getter is asynchronous and takes no arguments, so the template returned depends only on
 * which method is called.
 */
using System.IO;
using System.Threading.Tasks;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IEmailTemplatesService
    {
        /// <summary>
        /// Subject, header, per-item part and footer come from four separate calls, so a full
        /// default order notification is assembled from four pieces.
        /// </summary>
        Task<string> GetDefaultOrderNotificationSubjectTemplateAsync();
        Task<string> GetDefaultOrderNotificationHeaderTemplateAsync();
        Task<string> GetDefaultOrderNotificationItemTemplateAsync();
        Task<string> GetDefaultOrderNotificationFooterTemplateAsync();
        Task<string> GetOrderAttributeChangeItemTemplateAsync();
        Task<string> GetOrderChangeTemplateAsync();
        Task<string> GetOrderLinkTemplateAsync();
        Task<string> GetChangePasswordEmailTemplateAsync();
        Task<string> GetUserCreatedEmailTemplateAsync();
        Task<string> GetUserRemovedEmailTemplateAsync();
        Task<string> GetCompositeEmailHeaderAsync();
        Task<string> GetCompositeEmailFooterAsync();
        Task<string> GetUserAddedToProjectEmailTemplateAsync();
        Task<string> GetUserRemovedFromProjectEmailTemplateAsync();
        Task<string> GetProjectBlockedEmailTemplateAsync();
        Task<string> GetProjectUnblockedEmailTemplateAsync();
        Task<string> GetProjectRemovedEmailTemplateAsync();
        Task<string> GetUserChangedEmailTemplateAsync();
        Task<string> GetUserChangeDetailsItemEmailTemplateAsync();
        /// <summary>
        /// Unlike the template getters, these three image getters are synchronous and return the
        /// Stream object itself rather than a task.
        /// </summary>
        Stream GetLogoStream();
        Stream GetLeftToRightArrowStream();
        Stream GetSettingsImageStream();
        Task<string> GetHorizontalLineSeparatorTemplateAsync();
        Task<string> GetNotificationsSettingsItemTemplateAsync();
        Task<string> GetCustomMessageTemplateAsync();
        Task<string> GetBusinessRuleEmailTemplateAsync();
        Task<string> GetBusinessRuleOrderListEmailTemplateAsync();
        Task<string> GetOrderTypeColorIndicatorTemplateAsync();
        Task<string> GetOrderStatusColorIndicatorTemplateAsync();
        Task<string> GetInAppNotificationTemplateAsync();
        /// <summary>
        /// The business rule subject and body templates are separate calls from
        /// GetBusinessRuleEmailTemplateAsync above.
        /// </summary>
        Task<string> GetBusinessRuleEmailSubjectTemplateAsync();
        Task<string> GetBusinessRuleEmailBodyTemplateAsync();
    }
}
