/*
 * Stores project documents, which are either links or uploaded file contents, and filters every
 * read through project visibility. VisibleDocumentsAsync builds the base query from
 * ProjectService.VisibleProjectsAsync and a role check that decides whether internal documents are
 * included. GetVisibleDocumentAsync narrows that query to one document, so update, delete and
 * download all reject documents the user cannot see. New documents go through AddAsync, which
 * checks that the user can see the project, stamps the creator and date, saves, and rereads the
 * row through ListItemOf.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class ProjectDocumentService : IProjectDocumentService
    {
        private readonly AppDbContext _context;

        public ProjectDocumentService(AppDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Shared projection for new, updated and listed documents. Because it is an expression, EF
        /// translates it to SQL, so ProjectName and CreatorName come from joins rather than from
        /// loaded navigation properties. Content is not selected, so lists never carry the file
        /// bytes.
        /// </summary>
        private static readonly Expression<Func<ProjectDocument, ProjectDocumentListItem>> ListItemOf = d => new ProjectDocumentListItem
        {
            Id = d.Id, ProjectId = d.ProjectId, ProjectName = d.Project.Name, Name = d.Name, Link = d.Link, IsInternal = d.IsInternal,
            FileName = d.FileName, ContentType = d.ContentType, CreateDate = d.CreateDate, CreatorName = d.Creator.FullName
        };

        /// <summary>
        /// Documents of the projects the user may see; internal ones only for administrators and engineers.
        /// </summary>
        private async Task<IQueryable<ProjectDocument>> VisibleDocumentsAsync(Expression<Func<Person, bool>> user)
        {
            // user is a predicate on Person, so callers can pick the user either by id or by
            // login.
            var projects = await ProjectService.VisibleProjectsAsync(_context, user);
            // This query runs now and yields a plain bool that the returned query captures. When
            // no person matches, AnyAsync gives false and internal documents are hidden.
            var seesInternal = await _context.Persons.Where(user)
                .AnyAsync(p => p.PersonRoles.Any(r => r.Role.Permissions.Any(x => x.PermissionId == ProjectService.AdministratorPermission || x.PermissionId == "Engineer")));
            // projects is still an unexecuted query, so it becomes a subquery here; the returned
            // query runs only when the caller enumerates it.
            return _context.ProjectDocuments.Where(d => projects.Any(p => p.Id == d.ProjectId) && (seesInternal || !d.IsInternal));
        }

        private async Task<ProjectDocument> GetVisibleDocumentAsync(int documentId, int userId)
        {
            // An absent document and a hidden one raise the same exception.
            return await (await VisibleDocumentsAsync(p => p.Id == userId)).FirstOrDefaultAsync(d => d.Id == documentId)
                ?? throw new NotFoundEntityException("Document is not found");
        }

        private async Task<ProjectDocumentDto> AddAsync(int projectId, ProjectDocument document, int userId)
        {
            // Unless the user is an administrator, a blocked project or one the user is not a
            // member of also gives "Project is not found".
            if (!await (await ProjectService.VisibleProjectsAsync(_context, p => p.Id == userId)).AnyAsync(p => p.Id == projectId))
                throw new NotFoundEntityException("Project is not found");

            document.ProjectId = projectId;
            document.CreatorId = userId;
            document.CreateDate = DateTime.UtcNow;
            _context.ProjectDocuments.Add(document);
            await _context.SaveChangesAsync();
            // SaveChangesAsync has just filled document.Id, and rereading lets the projection fill
            // the joined names.
            return await _context.ProjectDocuments.Where(d => d.Id == document.Id).Select(ListItemOf).FirstAsync();
        }

        public async Task<ProjectDocumentDto> CreateLinkDocumentAsync(int projectId, ProjectDocumentDto document, int userId)
        {
            // Content stays null, and UpdateDocumentAsync and GetDocumentAsync use that to
            // recognise a link document.
            return await AddAsync(projectId, new ProjectDocument { Name = document.Name, Link = document.Link, IsInternal = document.IsInternal }, userId);
        }

        public async Task<ProjectDocumentDto> CreateUploadedDocumentAsync(int projectId, ProjectDocumentDto document, int userId, FileStreamData fileData, CancellationToken cancellationToken)
        {
            // The whole upload is buffered in memory and then stored as a byte array.
            using var content = new MemoryStream();
            await fileData.FileContent.CopyToAsync(content, cancellationToken);
            // An unnamed upload takes the file name, and a missing content type becomes
            // application/octet-stream.
            return await AddAsync(projectId, new ProjectDocument
            {
                Name = document.Name ?? fileData.FileName, IsInternal = document.IsInternal,
                FileName = fileData.FileName, ContentType = fileData.ContentType ?? "application/octet-stream", Content = content.ToArray()
            }, userId);
        }

        public async Task<IQueryable<ProjectDocumentListItem>> GetDocumentsAsync(string login)
        {
            // The visibility check has already run, but the projected query is returned unexecuted
            // so the caller can filter or page it.
            return (await VisibleDocumentsAsync(p => p.Logon.Login == login)).Select(ListItemOf);
        }

        public async Task<ProjectDocumentDto> UpdateDocumentAsync(int documentId, ProjectDocumentDto document, int userId)
        {
            var stored = await GetVisibleDocumentAsync(documentId, userId);
            // Name and IsInternal are overwritten even when the dto leaves them null or false.
            stored.Name = document.Name;
            stored.IsInternal = document.IsInternal;
            // Only link documents (Content null) take a new link; uploaded documents keep theirs.
            if (stored.Content == null)
                stored.Link = document.Link;
            await _context.SaveChangesAsync();
            return await _context.ProjectDocuments.Where(d => d.Id == documentId).Select(ListItemOf).FirstAsync();
        }

        public async Task<ListItem> FindDocumentByNameAsync(int projectId, string name, string login, bool isInternal)
        {
            // Exact match on project, name and internal flag among the visible documents. Returns
            // null when nothing matches.
            return await (await VisibleDocumentsAsync(p => p.Logon.Login == login))
                .Where(d => d.ProjectId == projectId && d.Name == name && d.IsInternal == isInternal)
                .Select(d => new ListItem { Id = d.Id, Name = d.Name }).FirstOrDefaultAsync();
        }

        public async Task DeleteDocument(int documentId, int userId)
        {
            // Deletion passes through the same visibility check as reading.
            _context.ProjectDocuments.Remove(await GetVisibleDocumentAsync(documentId, userId));
            await _context.SaveChangesAsync();
        }

        public async Task<ProjectDocumentFileDto> GetDocumentAsync(int documentId, int userId)
        {
            var document = await GetVisibleDocumentAsync(documentId, userId);
            // A link document has no stored bytes, so downloading it is reported as not found.
            if (document.Content == null)
                throw new NotFoundEntityException("The document has no file");
            return new ProjectDocumentFileDto { UploadedContent = document.Content, ContentType = document.ContentType, FileName = document.FileName };
        }
    }
}
