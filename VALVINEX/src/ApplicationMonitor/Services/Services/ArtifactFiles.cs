/*
 * Writes, reads and deletes the stored files of order artifacts. SaveAsync picks the repository,
 * fills the artifact's RepositoryId and Path, and writes the content, but it does not save the
 * context, so the caller must save the artifact for the location to persist. ReadAsync and
 * DeleteAsync later look up that same repository by its id and rebuild the full location through
 * Combine. Each call opens and disposes its own FTP or SFTP connection, and no state is kept
 * between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentFTP;
using Microsoft.EntityFrameworkCore;
using Renci.SshNet;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Files of repo artifacts, kept in the project's Artifacts repository (a folder, FTP or SFTP) under the order
    /// number; the artifact keeps the repository and the path below its root.
    /// </summary>
    public static class ArtifactFiles
    {
        /// <summary>
        /// Joins the repository root and the artifact's relative path. A network share uses the
        /// platform's path rules, while FTP and SFTP always join with a single '/'. For example,
        /// root "/data/" and path "15/1_a.txt" give "/data/15/1_a.txt", and a null root gives
        /// "/15/1_a.txt".
        /// </summary>
        private static string Combine(ProjectRepository repository, string path)
        {
            return repository is NetworkShareRepository ? System.IO.Path.Combine(repository.Path ?? "", path) : (repository.Path ?? "").TrimEnd('/') + "/" + path;
        }

        /// <summary>
        /// Returns a client that is not yet connected, so callers must call Connect and dispose it.
        /// A null login becomes "anonymous" and a null password becomes empty.
        /// </summary>
        private static AsyncFtpClient Ftp(ProjectFtpRepository ftp)
        {
            return new AsyncFtpClient(ftp.Address, ftp.Login ?? "anonymous", ftp.Password ?? "", ftp.Port);
        }

        /// <summary>
        /// Chooses the project's Artifacts repository with the lowest DisplayOrder and fails with a
        /// business error when the project has none. The content stream is read from its current
        /// position to its end.
        /// </summary>
        public static async Task SaveAsync(AppDbContext context, TabOrder order, OrderArtifact artifact, Stream content, CancellationToken cancellationToken)
        {
            var repository = await context.ProjectRepositories.OrderBy(r => r.DisplayOrder)
                .FirstOrDefaultAsync(r => r.ProjectId == order.ProjectId && r.Type == RepositoryType.Artifacts, cancellationToken)
                ?? throw new BusinesException("The project has no Artifacts repository");
            artifact.RepositoryId = repository.Id;
            // The layout is order number, then UTC ticks before the file name, so uploads of the
            // same file name for one order normally get separate paths. For example, order 15 and
            // "log.txt" give "15/<ticks>_log.txt".
            artifact.Path = $"{order.Number}/{DateTime.UtcNow.Ticks}_{artifact.FileName}";
            var path = Combine(repository, artifact.Path);
            switch (repository)
            {
                case ProjectFtpRepository ftp:
                    await using (var client = Ftp(ftp))
                    {
                        await client.Connect(cancellationToken);
                        // The boolean argument lets the client create missing remote folders, and
                        // any file already at the path is overwritten.
                        await client.UploadStream(content, path, FtpRemoteExists.Overwrite, true, null, cancellationToken);
                    }
                    break;
                case ProjectSftpRepository sftp:
                    using (var client = new SftpClient(sftp.Address, sftp.Port, sftp.Login, sftp.Password ?? ""))
                    {
                        await client.ConnectAsync(cancellationToken);
                        // Combine always puts a '/' before the relative path for SFTP, so
                        // LastIndexOf finds one here. The folder is the part before the file name.
                        var folder = path.Substring(0, path.LastIndexOf('/'));
                        if (!client.Exists(folder))
                            client.CreateDirectory(folder);
                        // The content is buffered in memory and rewound before the synchronous
                        // upload, which reads the stream from its current position; without
                        // Position = 0 the upload would start at the end and send nothing.
                        using var buffer = new MemoryStream();
                        await content.CopyToAsync(buffer, cancellationToken);
                        buffer.Position = 0;
                        client.UploadFile(buffer, path);
                    }
                    break;
                default:
                    // CreateDirectory builds the whole folder chain and does nothing for folders
                    // that already exist. File.Create then replaces any file already at the path.
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                    await using (var file = File.Create(path))
                        await content.CopyToAsync(file, cancellationToken);
                    break;
            }
        }

        /// <summary>
        /// Uses the repository recorded at save time rather than the project's current first one,
        /// so a later change of DisplayOrder does not move where an artifact is read from. A
        /// missing repository is reported as not found, and the whole file is returned in memory.
        /// </summary>
        public static async Task<byte[]> ReadAsync(AppDbContext context, OrderArtifact artifact)
        {
            var repository = await context.ProjectRepositories.FindAsync(artifact.RepositoryId)
                ?? throw new NotFoundEntityException("The repository of the artifact is not found");
            var path = Combine(repository, artifact.Path);
            switch (repository)
            {
                case ProjectFtpRepository ftp:
                    await using (var client = Ftp(ftp))
                    {
                        await client.Connect();
                        return await client.DownloadBytes(path, default);
                    }
                case ProjectSftpRepository sftp:
                    using (var client = new SftpClient(sftp.Address, sftp.Port, sftp.Login, sftp.Password ?? ""))
                    {
                        client.Connect();
                        return client.ReadAllBytes(path);
                    }
                default:
                    return await File.ReadAllBytesAsync(path);
            }
        }

        /// <summary>
        /// Unlike ReadAsync, a missing repository is not an error here: the method returns without
        /// deleting anything.
        /// </summary>
        public static async Task DeleteAsync(AppDbContext context, OrderArtifact artifact)
        {
            var repository = await context.ProjectRepositories.FindAsync(artifact.RepositoryId);
            if (repository == null)
                return;
            var path = Combine(repository, artifact.Path);
            switch (repository)
            {
                case ProjectFtpRepository ftp:
                    await using (var client = Ftp(ftp))
                    {
                        await client.Connect();
                        await client.DeleteFile(path);
                    }
                    break;
                case ProjectSftpRepository sftp:
                    using (var client = new SftpClient(sftp.Address, sftp.Port, sftp.Login, sftp.Password ?? ""))
                    {
                        client.Connect();
                        client.DeleteFile(path);
                    }
                    break;
                default:
                    // File.Delete does not throw when the file is already gone.
                    File.Delete(path);
                    break;
            }
        }
    }
}
