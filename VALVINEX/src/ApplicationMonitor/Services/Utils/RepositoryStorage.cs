/*
 * Gives project repositories one file interface over a local or network folder, an FTP server or
 * an SFTP server. Open picks the implementation from the repository's runtime type. For FTP and
 * SFTP it connects at once, so the caller must dispose the result to close the connection. Each
 * implementation maps relative paths onto the repository root, creates missing parent folders when
 * writing and lists trees as sorted '/'-separated paths relative to the listed folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluentFTP;
using Renci.SshNet;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Utils
{
    /// <summary>
    /// Files of a project repository; paths are relative to the repository's root and use '/'.
    /// </summary>
    public interface IRepositoryStorage : System.IDisposable
    {
        void CreateDirectory(string path);
        void WriteFile(string path, byte[] data);
        byte[] ReadFile(string path);
        void DeleteFile(string path);
        void DeleteDirectory(string path);

        /// <summary>
        /// Every file under the folder, relative to it; empty when the folder does not exist.
        /// </summary>
        List<string> ListFiles(string path);

        /// <summary>
        /// Every folder under the folder, relative to it.
        /// </summary>
        List<string> ListDirectories(string path);
    }

    public static class RepositoryStorage
    {
        /// <summary>
        /// Connects to the repository: a share is the folder Path, FTP and SFTP the folder Path on the server Address.
        /// </summary>
        public static IRepositoryStorage Open(ProjectRepository repository)
        {
            // Any repository that is neither FTP nor SFTP, including the base type, is treated as
            // a share.
            return repository switch
            {
                ProjectFtpRepository ftp => new FtpStorage(ftp),
                ProjectSftpRepository sftp => new SftpStorage(sftp),
                _ => new ShareStorage(repository.Path)
            };
        }

        /// <summary>
        /// Makes the same type choice as Open, but reports it as a store type, with Path pointing
        /// at the given subfolder.
        /// </summary>
        public static Repository Describe(ProjectRepository repository, string path)
        {
            return new Repository
            {
                Id = repository.Id, Name = repository.Name, Address = repository.Address, Path = Join(repository.Path, path),
                StoreType = repository switch { ProjectFtpRepository => RepositoryStoreType.Ftp, ProjectSftpRepository => RepositoryStoreType.Sftp, _ => RepositoryStoreType.Share }
            };
        }

        /// <summary>
        /// Exactly one '/' joins the parts, and null counts as empty. Example: Join("/data/",
        /// "/x/y") gives "/data/x/y", and Join(null, "x") gives "/x".
        /// </summary>
        public static string Join(string root, string path) => (root ?? "").TrimEnd('/', '\\') + "/" + (path ?? "").TrimStart('/');
    }

    /// <summary>
    /// A network share or local folder.
    /// </summary>
    public class ShareStorage : IRepositoryStorage
    {
        private readonly string _root;

        public ShareStorage(string root)
        {
            _root = root;
        }

        /// <summary>
        /// Path.Combine joins with the platform separator, and a null path resolves to the root
        /// itself.
        /// </summary>
        private string Full(string path) => Path.Combine(_root, path ?? "");

        public void CreateDirectory(string path) => Directory.CreateDirectory(Full(path));

        public void WriteFile(string path, byte[] data)
        {
            // Missing parent folders are created first, so writing to a new subpath works.
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            File.WriteAllBytes(Full(path), data);
        }

        public byte[] ReadFile(string path) => File.ReadAllBytes(Full(path));

        public void DeleteFile(string path) => File.Delete(Full(path));

        public void DeleteDirectory(string path)
        {
            // A missing folder is ignored rather than treated as an error, and an existing one is
            // deleted with its contents.
            if (Directory.Exists(Full(path)))
                Directory.Delete(Full(path), true);
        }

        public List<string> ListFiles(string path) => List(path, Directory.GetFiles);

        public List<string> ListDirectories(string path) => List(path, Directory.GetDirectories);

        private List<string> List(string path, System.Func<string, string, SearchOption, string[]> list)
        {
            var full = Full(path);
            return Directory.Exists(full)
                ? list(full, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(full, f).Replace('\\', '/')).OrderBy(f => f).ToList()
                : new List<string>();
        }

        public void Dispose()
        {
        }
    }

    public class FtpStorage : IRepositoryStorage
    {
        private readonly FtpClient _client;
        private readonly string _root;

        public FtpStorage(ProjectFtpRepository repository)
        {
            // A null login falls back to anonymous FTP with an empty password. The connection
            // opens here and stays open until Dispose.
            _client = new FtpClient(repository.Address, repository.Login ?? "anonymous", repository.Password ?? "", repository.Port);
            _client.Connect();
            _root = repository.Path;
        }

        private string Full(string path) => RepositoryStorage.Join(_root, path);

        /// <summary>
        /// Passing true makes FluentFTP create missing parent folders as well.
        /// </summary>
        public void CreateDirectory(string path) => _client.CreateDirectory(Full(path), true);

        /// <summary>
        /// Overwrites an existing file and creates missing remote folders.
        /// </summary>
        public void WriteFile(string path, byte[] data) => _client.UploadBytes(data, Full(path), FtpRemoteExists.Overwrite, true);

        /// <summary>
        /// A failed download surfaces as FileNotFoundException carrying the relative path.
        /// </summary>
        public byte[] ReadFile(string path) => _client.DownloadBytes(out var data, Full(path)) ? data : throw new FileNotFoundException(path);

        public void DeleteFile(string path) => _client.DeleteFile(Full(path));

        public void DeleteDirectory(string path)
        {
            if (_client.DirectoryExists(Full(path)))
                _client.DeleteDirectory(Full(path));
        }

        public List<string> ListFiles(string path) => List(path, FtpObjectType.File);

        public List<string> ListDirectories(string path) => List(path, FtpObjectType.Directory);

        private List<string> List(string path, FtpObjectType type)
        {
            // The trailing '/' is trimmed so that cutting full.Length + 1 characters removes
            // exactly the folder and its separator. Example: full "/r/a" and item "/r/a/b/c.txt"
            // give "b/c.txt".
            var full = Full(path).TrimEnd('/');
            return _client.DirectoryExists(full)
                ? _client.GetListing(full, FtpListOption.Recursive).Where(i => i.Type == type)
                    .Select(i => i.FullName.Substring(full.Length + 1)).OrderBy(f => f).ToList()
                : new List<string>();
        }

        public void Dispose() => _client.Dispose();
    }

    public class SftpStorage : IRepositoryStorage
    {
        private readonly SftpClient _client;
        private readonly string _root;

        public SftpStorage(ProjectSftpRepository repository)
        {
            // Unlike FTP there is no anonymous fallback: Login is passed as given, and only a null
            // password becomes empty.
            _client = new SftpClient(repository.Address, repository.Port, repository.Login, repository.Password ?? "");
            _client.Connect();
            _root = repository.Path;
        }

        private string Full(string path) => RepositoryStorage.Join(_root, path);

        public void CreateDirectory(string path)
        {
            // Each level is created from the server root in turn, so every parent exists before
            // its child. Example: root "/r" and path "x/y" create "/r", "/r/x" and "/r/x/y" when
            // missing.
            var current = "";
            foreach (var part in Full(path).Split('/', System.StringSplitOptions.RemoveEmptyEntries))
            {
                current += "/" + part;
                if (!_client.Exists(current))
                    _client.CreateDirectory(current);
            }
        }

        public void WriteFile(string path, byte[] data)
        {
            // The parent folder comes from the relative path, so a file at the top level creates
            // only the root.
            CreateDirectory(Path.GetDirectoryName(path));
            _client.WriteAllBytes(Full(path), data);
        }

        public byte[] ReadFile(string path) => _client.ReadAllBytes(Full(path));

        public void DeleteFile(string path) => _client.DeleteFile(Full(path));

        public void DeleteDirectory(string path)
        {
            if (!_client.Exists(Full(path)))
                return;
            // Files go first and then folders, longest path first, so each folder is empty when it
            // is removed: "a/b" goes before "a".
            foreach (var file in ListFiles(path))
                _client.DeleteFile(Full($"{path}/{file}"));
            foreach (var folder in ListDirectories(path).OrderByDescending(f => f.Length))
                _client.DeleteDirectory(Full($"{path}/{folder}"));
            _client.DeleteDirectory(Full(path));
        }

        public List<string> ListFiles(string path) => List(path, false);

        public List<string> ListDirectories(string path) => List(path, true);

        private List<string> List(string path, bool directories)
        {
            var result = new List<string>();
            void Walk(string relative)
            {
                // The listing includes "." and "..", which are skipped so the walk does not
                // revisit the current or parent folder.
                foreach (var item in _client.ListDirectory(Full($"{path}/{relative}")).Where(i => i.Name != "." && i.Name != ".."))
                {
                    // Names are built relative to the listed folder and joined with '/'.
                    var name = relative == "" ? item.Name : $"{relative}/{item.Name}";
                    if (item.IsDirectory == directories)
                        result.Add(name);
                    if (item.IsDirectory)
                        Walk(name);
                }
            }
            // A missing folder yields an empty list, as in the other storages.
            if (_client.Exists(Full(path)))
                Walk("");
            return result.OrderBy(f => f).ToList();
        }

        public void Dispose() => _client.Dispose();
    }
}
