/*
 * Handles project documents that are either links or uploaded files: creating, updating, listing,
 * finding by name, deleting and reading back a single document with its file.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IProjectDocumentService
    {
        /// <summary>
        /// There are two creation paths: a link document needs only the DTO, while an uploaded
        /// document also takes the file stream data and a cancellation token.
        /// </summary>
        Task<ProjectDocumentDto> CreateLinkDocumentAsync(int projectId, ProjectDocumentDto document, int userId);
        Task<ProjectDocumentDto> CreateUploadedDocumentAsync(int projectId, ProjectDocumentDto document, int userId, FileStreamData fileData, CancellationToken cancellationToken);
        /// <summary>
        /// The listing is an IQueryable inside a task and is scoped by login, so callers can filter
        /// it further.
        /// </summary>
        Task<IQueryable<ProjectDocumentListItem>> GetDocumentsAsync(string login);
        Task<ProjectDocumentDto> UpdateDocumentAsync(int documentId, ProjectDocumentDto document, int userId);
        /// <summary>
        /// The name lookup is scoped to a project and login, and isInternal is part of the match.
        /// </summary>
        Task<ListItem> FindDocumentByNameAsync(int projectId, string name, string login, bool isInternal);
        Task DeleteDocument(int documentId, int userId);
        Task<ProjectDocumentFileDto> GetDocumentAsync(int documentId, int userId);
    }
}
