/*
 * Loads email and in-app notification templates as text, and images as streams, from an
 * EmailTemplates folder under the host content root. Every public template getter passes a fixed
 * file name to GetTemplateAsync, which builds the path and reads the file on each call. Nothing is
 * cached, so edits to a template file show up on the next request. The three image getters open
 * their file directly and hand the open stream to the caller.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Hosting;
using System;
using System.IO;
using System.Threading.Tasks;

namespace VALVINEX.Services
{
    public class EmailTemplatesService : IEmailTemplatesService
    {
        /// <summary>
        /// Subfolder of ContentRootPath that holds every template and image listed below; renaming
        /// it changes where all getters look.
        /// </summary>
        private static readonly string EmailTemplatesFolderName = "EmailTemplates";
        /// <summary>
        /// File names are relative to EmailTemplatesFolderName. A missing file surfaces as an I/O
        /// exception from the getter that uses it, not at construction.
        /// </summary>
        private static readonly string DefaultOrderNotificationSubjectTemplateFileNameConstant = "DefaultOrderNotificationSubjectTemplate.html";
        private static readonly string DefaultOrderNotificationHeaderTemplateFileNameConstant = "DefaultOrderNotificationHeaderTemplate.html";
        private static readonly string DefaultOrderNotificationItemTemplateFileNameConstant = "DefaultOrderNotificationItemTemplate.html";
        private static readonly string DefaultOrderNotificationFooterTemplateFileNameConstant = "DefaultOrderNotificationFooterTemplate.html";
        private static readonly string OrderAttributeChangeItemTemplateNameConstant = "OrderAttributeChangeItemTemplate.html";
        private static readonly string OrderChangeItemTemplateNameConstant = "OrderChangeItemTemplate.html";
        private static readonly string OrderLinkTemplateNameConstant = "OrderLinkTemplate.html";
        private static readonly string ChangePasswordEmailTemplateConstant = "ChangePasswordEmailTemplate.html";
        private static readonly string UserCreatedEmailTemplateConstant = "UserCreatedEmailTemplate.html";
        private static readonly string UserRemovedEmailTemplateConstant = "UserRemovedEmailTemplate.html";
        /// <summary>
        /// These composite header and footer files are separate from the default order notification
        /// header and footer above, and each has its own getter.
        /// </summary>
        private static readonly string CompositeEmailFooterConstant = "CompositeEmailFooter.html";
        private static readonly string CompositeEmailHeaderConstant = "CompositeEmailHeader.html";
        private static readonly string UserAddedToProjectEmailConstant = "UserAddedToProjectEmailTemplate.html";
        private static readonly string UserRemovedFromProjectEmailConstant = "UserRemovedFromProjectEmailTemplate.html";
        private static readonly string ProjectBlockedEmailTemplateConstant = "ProjectBlockedEmailTemplate.html";
        private static readonly string ProjectUnblockedEmailTemplateConstant = "ProjectUnblockedEmailTemplate.html";
        private static readonly string ProjectRemovedEmailTemplateConstant = "ProjectRemovedEmailTemplate.html";
        private static readonly string UserChangedEmailTemplateConstant = "UserChangedEmailTemplate.html";
        private static readonly string UserChangeDetailsItemEmailTemplateConstant = "UserChangeDetailsItemEmailTemplate.html";
        /// <summary>
        /// Unlike the .html entries, these image files are opened as binary streams by the
        /// Get...Stream methods rather than read as text.
        /// </summary>
        private static readonly string LogoFileName = "Logo.png";
        private static readonly string HorizontalSeparatorTemplateConstant = "HorizontalLinesSeparatorTemplate.html";
        private static readonly string LeftToRightArrowFileName = "LeftToRightArrow.png";
        private static readonly string SettingsImageFileName = "Settings.png";
        private static readonly string NotificationsSettingsItemTemplateConstant = "NotificationsSettingsItemTemplate.html";
        private static readonly string CustomMessageTemplateConstant = "CustomMessageTemplate.html";
        private static readonly string OrderTypeColorIndicatorTemplateConstant = "OrderTypeColorIndicatorTemplate.html";
        private static readonly string OrderStatusColorIndicatorTemplateConstant = "OrderStatusColorIndicatorTemplate.html";

        /// <summary>
        /// The business rule subject is an .html file like the rest and is read the same way as a
        /// body.
        /// </summary>
        private static readonly string BusinessRuleInAppNotificationTemplateConstant = "BusinessRuleInAppNotificationTemplate.html";
        private static readonly string BusinessRuleEmailSubjectConstant = "BusinessRuleInEmailSubject.html";
        private static readonly string BusinessRuleEmailBodyConstant = "BusinessRuleEmailBody.html";
        private static readonly string BusinessRuleEmailTemplateConstant = "BusinessRuleEmailTemplate.html";
        private static readonly string BusinessRuleOrderListEmailTemplateConstant = "BusinessRuleOrderListEmailTemplate.html";

        /// <summary>
        /// Supplies ContentRootPath, which is read on every call rather than captured once.
        /// </summary>
        private readonly IWebHostEnvironment _hostingEnvironment;

        public EmailTemplatesService(IWebHostEnvironment hostingEnvironment)
        {
            _hostingEnvironment = hostingEnvironment;
        }

        /// <summary>
        /// The four default order notification getters each return raw template text; no
        /// substitution is done here.
        /// </summary>
        public async Task<string> GetDefaultOrderNotificationSubjectTemplateAsync()
        {
            return await GetTemplateAsync(DefaultOrderNotificationSubjectTemplateFileNameConstant);
        }

        public async Task<string> GetDefaultOrderNotificationHeaderTemplateAsync()
        {
            return await GetTemplateAsync(DefaultOrderNotificationHeaderTemplateFileNameConstant);
        }

        public async Task<string> GetDefaultOrderNotificationItemTemplateAsync()
        {
            return await GetTemplateAsync(DefaultOrderNotificationItemTemplateFileNameConstant);
        }

        public async Task<string> GetDefaultOrderNotificationFooterTemplateAsync()
        {
            return await GetTemplateAsync(DefaultOrderNotificationFooterTemplateFileNameConstant);
        }

        public async Task<string> GetOrderAttributeChangeItemTemplateAsync()
        {
            return await GetTemplateAsync(OrderAttributeChangeItemTemplateNameConstant);
        }

        /// <summary>
        /// Returns the contents of OrderChangeItemTemplate.html.
        /// </summary>
        public async Task<string> GetOrderChangeTemplateAsync()
        {
            return await GetTemplateAsync(OrderChangeItemTemplateNameConstant);
        }

        public async Task<string> GetOrderLinkTemplateAsync()
        {
            return await GetTemplateAsync(OrderLinkTemplateNameConstant);
        }

        /// <summary>
        /// Each account and project getter below returns the raw file text. If the file cannot be
        /// read, the exception from File.ReadAllTextAsync reaches the caller unchanged.
        /// </summary>
        public async Task<string> GetChangePasswordEmailTemplateAsync()
        {
            return await GetTemplateAsync(ChangePasswordEmailTemplateConstant);
        }

        public async Task<string> GetUserCreatedEmailTemplateAsync()
        {
            return await GetTemplateAsync(UserCreatedEmailTemplateConstant);
        }

        public async Task<string> GetUserRemovedEmailTemplateAsync()
        {
            return await GetTemplateAsync(UserRemovedEmailTemplateConstant);
        }

        /// <summary>
        /// The composite header and footer file names have no Template suffix:
        /// CompositeEmailHeader.html and CompositeEmailFooter.html.
        /// </summary>
        public async Task<string> GetCompositeEmailHeaderAsync()
        {
            return await GetTemplateAsync(CompositeEmailHeaderConstant);
        }

        public async Task<string> GetCompositeEmailFooterAsync()
        {
            return await GetTemplateAsync(CompositeEmailFooterConstant);
        }

        /// <summary>
        /// Project membership and project state changes each have their own file, and no getter
        /// falls back to another file when one is missing.
        /// </summary>
        public async Task<string> GetUserAddedToProjectEmailTemplateAsync()
        {
            return await GetTemplateAsync(UserAddedToProjectEmailConstant);
        }

        public async Task<string> GetUserRemovedFromProjectEmailTemplateAsync()
        {
            return await GetTemplateAsync(UserRemovedFromProjectEmailConstant);
        }

        public async Task<string> GetProjectBlockedEmailTemplateAsync()
        {
            return await GetTemplateAsync(ProjectBlockedEmailTemplateConstant);
        }

        public async Task<string> GetProjectUnblockedEmailTemplateAsync()
        {
            return await GetTemplateAsync(ProjectUnblockedEmailTemplateConstant);
        }

        public async Task<string> GetProjectRemovedEmailTemplateAsync()
        {
            return await GetTemplateAsync(ProjectRemovedEmailTemplateConstant);
        }

        public async Task<string> GetUserChangedEmailTemplateAsync()
        {
            return await GetTemplateAsync(UserChangedEmailTemplateConstant);
        }

        /// <summary>
        /// Item-level piece read from UserChangeDetailsItemEmailTemplate.html, separate from the
        /// whole-message UserChangedEmailTemplate.html.
        /// </summary>
        public async Task<string> GetUserChangeDetailsItemEmailTemplateAsync()
        {
            return await GetTemplateAsync(UserChangeDetailsItemEmailTemplateConstant);
        }

        /// <summary>
        /// Opens Logo.png read-only on each call. The caller owns the returned stream and must
        /// dispose it, or the file handle stays open.
        /// </summary>
        public Stream GetLogoStream()
        {
            string logoPath = Path.Combine(_hostingEnvironment.ContentRootPath, EmailTemplatesFolderName, LogoFileName);

            return File.OpenRead(logoPath);
        }

        /// <summary>
        /// Same ownership rule as GetLogoStream: each call opens a new stream on
        /// LeftToRightArrow.png that the caller must dispose.
        /// </summary>
        public Stream GetLeftToRightArrowStream()
        {
            string leftToRightArrowPath = Path.Combine(_hostingEnvironment.ContentRootPath, EmailTemplatesFolderName, LeftToRightArrowFileName);

            return File.OpenRead(leftToRightArrowPath);
        }

        /// <summary>
        /// Returns a new read-only stream over Settings.png; the content is read only as the caller
        /// reads the stream.
        /// </summary>
        public Stream GetSettingsImageStream()
        {
            string settingsImagePath = Path.Combine(_hostingEnvironment.ContentRootPath, EmailTemplatesFolderName, SettingsImageFileName);

            return File.OpenRead(settingsImagePath);
        }

        /// <summary>
        /// Reads HorizontalLinesSeparatorTemplate.html as raw text.
        /// </summary>
        public async Task<string> GetHorizontalLineSeparatorTemplateAsync()
        {
            return await GetTemplateAsync(HorizontalSeparatorTemplateConstant);
        }

        public async Task<string> GetNotificationsSettingsItemTemplateAsync()
        {
            return await GetTemplateAsync(NotificationsSettingsItemTemplateConstant);
        }

        public async Task<string> GetCustomMessageTemplateAsync()
        {
            return await GetTemplateAsync(CustomMessageTemplateConstant);
        }

        /// <summary>
        /// Full business rule email; the order list fragment returned by the next getter comes from
        /// a separate file.
        /// </summary>
        public async Task<string> GetBusinessRuleEmailTemplateAsync()
        {
            return await GetTemplateAsync(BusinessRuleEmailTemplateConstant);
        }

        public async Task<string> GetBusinessRuleOrderListEmailTemplateAsync()
        {
            return await GetTemplateAsync(BusinessRuleOrderListEmailTemplateConstant);
        }

        /// <summary>
        /// The color indicator templates for order type and order status are separate files, read
        /// the same way.
        /// </summary>
        public async Task<string> GetOrderTypeColorIndicatorTemplateAsync()
        {
            return await GetTemplateAsync(OrderTypeColorIndicatorTemplateConstant);
        }

        public async Task<string> GetOrderStatusColorIndicatorTemplateAsync()
        {
            return await GetTemplateAsync(OrderStatusColorIndicatorTemplateConstant);
        }

        /// <summary>
        /// Shared reader for all text templates: joins ContentRootPath, the folder and fileName,
        /// then reads the whole file asynchronously. File.ReadAllTextAsync honours a byte order
        /// mark and otherwise decodes UTF-8. A missing folder or file throws
        /// DirectoryNotFoundException or FileNotFoundException to the caller.
        /// </summary>
        private async Task<string> GetTemplateAsync(string fileName)
        {
            string filePath = Path.Combine(_hostingEnvironment.ContentRootPath, EmailTemplatesFolderName, fileName);

            return await File.ReadAllTextAsync(filePath);
        }

        /// <summary>
        /// Reads BusinessRuleInAppNotificationTemplate.html, the in-app counterpart of the business
        /// rule email templates.
        /// </summary>
        public async Task<string> GetInAppNotificationTemplateAsync()
        {
            return await GetTemplateAsync(BusinessRuleInAppNotificationTemplateConstant);
        }

        /// <summary>
        /// Reads BusinessRuleInEmailSubject.html. The name must match the file on disk, including
        /// case on case-sensitive file systems.
        /// </summary>
        public async Task<string> GetBusinessRuleEmailSubjectTemplateAsync()
        {
            return await GetTemplateAsync(BusinessRuleEmailSubjectConstant);
        }

        /// <summary>
        /// Body fragment, distinct from the full BusinessRuleEmailTemplate.html read by
        /// GetBusinessRuleEmailTemplateAsync.
        /// </summary>
        public async Task<string> GetBusinessRuleEmailBodyTemplateAsync()
        {
            return await GetTemplateAsync(BusinessRuleEmailBodyConstant);
        }
    }
}
