/*
 * Returns a page of history events for an object identified by id and type, filling in default
 * paging when the caller leaves it out. The request is forwarded unchanged to the history service.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;
using System.Threading.Tasks;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Контроллер взаимодействия с <see cref="IHistoryService"/> работающий
    /// с помощью REST API
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class HistoryController
    {
        /// <summary>
        /// Injected once; GetHistory delegates all its work to it.
        /// </summary>
        private readonly IHistoryService _historyService;
        private readonly IUserService _userService;

        /// <summary>
        /// Иницализирует контроллер
        /// </summary>
        /// <param name="historyService">Сервис истории</param>
        /// <param name="userService">Сервис пользователя</param>
        public HistoryController(IHistoryService historyService, IUserService userService)
        {
            _historyService = historyService;
            _userService = userService;
        }

        /// <summary>
        /// Загрузка истории
        /// </summary>
        /// <param name="id">Идентификатор объекта просмотра</param>
        /// <param name="type">Тип объекта просмотра</param>
        /// <param name="offset">Сдвиг</param>
        /// <param name="limit">Количество событий для загрузки</param>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}")]
        public async Task<HistoryResult> GetHistory(int id,
            int type, int? offset, int? limit)
        {
            // Only id is in the route, so type, offset and limit come from the query string.
            // Missing paging values fall back to offset 0 and limit 100. For example, GET
            // api/History/42?type=3&offset=20 reaches the service as id 42, type 3, offset 20,
            // limit 100.
            return await _historyService.GetHistory(id, type, offset ?? 0, limit ?? 100);
        }
    }
}
