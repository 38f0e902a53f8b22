using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Files of repo artifacts, kept in the project's Artifacts repository under the order number.
    /// </summary>
    public static class ArtifactFiles
    {
        public static Task SaveAsync(AppDbContext context, TabOrder order, OrderArtifact artifact, Stream content, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public static Task<byte[]> ReadAsync(AppDbContext context, OrderArtifact artifact)
        {
            throw new NotImplementedException();
        }

        public static void Delete(AppDbContext context, OrderArtifact artifact)
        {
            throw new NotImplementedException();
        }
    }
}
