/*
 * Looks up a file resource by integer id and returns it asynchronously as a FileResourceDto.
 */
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IFileService
    {
        Task<FileResourceDto> GetFileResource(int id);
    }
}
