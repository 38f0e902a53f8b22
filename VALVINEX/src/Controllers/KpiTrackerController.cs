/*
 * Exposes the KPI tracking service over HTTP under api/KpiTracker for three groups of operations:
 * the metric set configured for each order type, reusable templates built from such sets, and the
 * computed metric values of a single order. Every action is a thin pass-through that sends route,
 * query and body values plus the request's cancellation token to one service call and returns its
 * result for the framework to serialize. A metric set is edited through a draft cycle: changes are
 * saved as a draft, then applied or discarded. A separate check endpoint lets the client judge a
 * structural change before the update that rewrites it. The controller is hidden from the API
 * explorer, and each action declares its own roles.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.KPI;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Контроллер взаимодействия с сервисом <see cref="IKpiTrackerService"/> работающий
    /// с помощью REST API
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class KpiTrackerController
        : ControllerBase
    {
        /// <summary>
        /// Injected once and the only collaborator; every action delegates to it.
        /// </summary>
        private readonly IKpiTrackerService _kpiTrackerService;

        /// <summary>
        /// Инициализирует контроллер
        /// </summary>
        /// <param name="kpiTrackerService">Сервис работы с трекером KPI</param>
        public KpiTrackerController(IKpiTrackerService kpiTrackerService)
        {
            _kpiTrackerService = kpiTrackerService;
        }

        #region Metrics

        /// <summary>
        /// Получает список ключевых показателей проекта.
        /// </summary>
        /// <param name="projectId">Идентификатор проекта</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Список параметров для отслеживания ключевых показателей проекта</returns>
        [HttpGet]
        [Route("project/{projectId}/metrics/list")]
        [Authorize(Roles = "Administrator")]
        public async Task<List<KpiMetricsListItem>> GetKpiMetricsList(
            int projectId,
            CancellationToken cancellationToken)
        {
            // The token is bound to the request's abort signal, so a client disconnect can cancel
            // the service call; the same holds for every action here. Example route: GET
            // api/KpiTracker/project/5/metrics/list.
            return await _kpiTrackerService.GetKpiMetricsListAsync(projectId, cancellationToken);
        }

        /// <summary>
        /// Создает новый набор параметров для отслеживания ключевых 
        /// показателей результативности в соответствии с типом заказа, для типа заказа
        /// может быть задан только 1 набор параметров.
        /// </summary>
        /// <param name="dto">Объект с данными нового набора параметров</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Созданный набор параметров</returns>
        [HttpPost]
        [Route("metrics/create")]
        [Authorize(Roles = "Administrator")]
        public async Task<KpiMetricsDto> CreateKpiMetrics(
            CreateKpiMetricsDto dto,
            CancellationToken cancellationToken)
        {
            // Under the [ApiController] rules the dto is read from the JSON body. The controller
            // makes no check of its own, so the one-set-per-order-type rule is left to the
            // service.
            return await _kpiTrackerService.CreateKpiMetrics(dto, cancellationToken);
        }

        /// <summary>
        /// Получает набор параметров для отслеживания ключевых 
        /// показателей результативности для заданного типа заказа.
        /// Если набор параметров не был сконфигурирован ранее записи не найдены,
        /// то выбрасывается исключение <see cref="EntityNotFoundException"/>
        /// </summary>
        /// <param name="orderTypeId">Идентификатор типа заказа</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Параметры для отслеживания ключевых показателей результативности 
        /// для заданного типа заказа</returns>
        [HttpGet]
        [Route("orderType/{orderTypeId}/metrics")]
        [Authorize(Roles = "Administrator")]
        public async Task<KpiMetricsDto> GetKpiMetrics(
            int orderTypeId,
            CancellationToken cancellationToken)
        {
            // Shares the orderType/{orderTypeId}/metrics route with DeleteKpiMetrics; the HTTP
            // verb alone decides which action runs.
            return await _kpiTrackerService.GetKpiMetrics(orderTypeId, cancellationToken);
        }

        /// <summary>
        /// Получает название шаблона, набора метрик, по типу заказа.
        /// </summary>
        [HttpGet]
        [Route("orderType/{orderTypeId}/metrics/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<KpiMetricsListItem> FindKpiMetricsByOrderType(
            int orderTypeId,
            CancellationToken cancellationToken)
        {
            // Unlike GetKpiMetrics, this returns only the list item for the order type, e.g. GET
            // api/KpiTracker/orderType/3/metrics/find.
            return await _kpiTrackerService.FindKpiMetricsByOrderType(orderTypeId, cancellationToken);
        }

        /// <summary>
        /// Удаляет параметры для отслеживания ключевых показателей результативности
        /// заданного типа заказа.
        /// </summary>
        /// <param name="orderTypeId">Идентификатор типа заказа</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpDelete]
        [Route("orderType/{orderTypeId}/metrics")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteKpiMetrics(
            int orderTypeId,
            CancellationToken cancellationToken)
        {
            // Removes the set for the order type as a whole. Nothing is returned, so success is an
            // empty response and failures reach the client only as exceptions.
            await _kpiTrackerService.DeleteKpiMetricsAsync(orderTypeId, cancellationToken);
        }

        /// <summary>
        /// Сохраняет параметры для отслеживания ключевых показателей 
        /// результативности в режиме черновика.
        /// </summary>
        /// <param name="dto">Объект с данными набора параметров</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Указанный набор параметров с измененным состоянием</returns>
        [HttpPut]
        [Route("metrics/draft")]
        [Authorize(Roles = "Administrator")]
        public async Task<KpiMetricsDto> SaveAsDraftMetrics(
            KpiMetricsDto dto,
            CancellationToken cancellationToken)
        {
            // First step of the edit cycle: the draft is stored apart from the active version.
            // ApplyChangesKpiMetrics or DiscardChangesKpiMetrics later resolves it.
            return await _kpiTrackerService.SaveMetricsAsDraft(dto, cancellationToken);
        }

        /// <summary>
        /// Применяет изменения в параметрах для отслеживания ключевых 
        /// показателей результативности к актуальной версии.
        /// </summary>
        /// <param name="dto">Объект с данными набора параметров</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Указанный набор параметров</returns>
        [HttpPut]
        [Route("metrics/apply")]
        [Authorize(Roles = "Administrator")]
        public async Task<KpiMetricsDto> ApplyChangesKpiMetrics(
            KpiMetricsDto dto,
            CancellationToken cancellationToken)
        {
            // Apply and discard close the draft cycle. Apply receives the full set in the body,
            // while discard needs only the order type id in the route.
            return await _kpiTrackerService.ApplyChangesKpiMetrics(dto, cancellationToken);
        }

        /// <summary>
        /// Удаляет изменения в параметрах для отслеживания ключевых 
        /// показателей результативности не применяя их к актуальной версии.
        /// </summary>
        /// <param name="orderTypeId">Идентификатор типа заказа</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Объект с актуальным набором параметров</returns>
        [HttpPut]
        [Route("orderType/{orderTypeId}/metrics/discard")]
        [Authorize(Roles = "Administrator")]
        public async Task<KpiMetricsDto> DiscardChangesKpiMetrics(
            int orderTypeId,
            CancellationToken cancellationToken)
        {
            // Uses PUT even though no body is sent; the order type in the route is all the service
            // receives to find the pending changes.
            return await _kpiTrackerService.DiscardChangesKpiMetrics(orderTypeId, cancellationToken);
        }

        /// <summary>
        /// Проверяет список параметров для отслеживания ключевых показателей
        /// результативности на незначительные изменения в структуре.
        /// Незначительными изменениями являются изменения, которые не влияют на ключевые показатели заказов,
        /// к таким изменениям относится все кроме изменений в имени параметра.
        /// Если изменения значительны, то пользователь должен быть предупрежден о том, что все имеющиеся
        /// данные будут удалены из системы, так же возвращает false, если набор параметров отсутствует.
        /// </summary>
        /// <param name="dto">Объект с данными для проверки</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Возвращает true, если изменения в параметрах метрик являются незначительными,
        /// в противном случаи возвращает false</returns>
        [HttpPut]
        [Route("metrics/check")]
        [Authorize(Roles = "Administrator")]
        public async Task<bool> CheckMetrics(KpiMetricsDto dto,
            CancellationToken cancellationToken)
        {
            // Uses PUT so the candidate set travels in the body, although nothing is passed on for
            // saving. A client can call this before UpdateMetricsStructure and warn the user when
            // it returns false.
            return await _kpiTrackerService.CheckMetrics(dto, cancellationToken);
        }

        /// <summary>
        /// Обновляет структуру параметров для отслеживания ключевых показателей результативности
        /// заказов указанного типа. Поскольку происходит перезапись параметров,
        /// то сначала удаляются все старые значения, полученные в результате ранее проведенных
        /// расчетов. Если запись не найдена, то выбрасывается исключение <see cref="EntityNotFoundException"/>.
        /// </summary>
        /// <param name="dto">Объект с данными набора параметров</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Результат обновления параметров</returns>
        [HttpPut]
        [Route("metrics/update")]
        [Authorize(Roles = "Administrator")]
        public async Task<KpiMetricsDto> UpdateMetricsStructure(
            KpiMetricsDto dto,
            CancellationToken cancellationToken)
        {
            // The controller does not call CheckMetrics itself, so putting the check before this
            // rewrite is up to the client.
            return await _kpiTrackerService.UpdateMetricsStructure(dto, cancellationToken);
        }

        #endregion

        #region Metrics Templates

        /// <summary>
        /// Создает новый шаблон из набора параметров для отслеживания
        /// ключевых показателей результативности. Для создание шаблона
        /// не обязательно иметь существующий набор параметров так
        /// как, последний может собираться в конструкторе.
        /// </summary>
        /// <param name="templateName">Имя создаваемого шаблона</param>
        /// <param name="dto">Объект с данными набора параметров</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Объект с данными шаблона</returns>
        [HttpPost]
        [Route("metrics/template")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> CreateKpiMetricsTemplate(
            [FromQuery]string templateName,
            [FromBody]KpiMetricsDto dto,
            CancellationToken cancellationToken)
        {
            // The name is read from the query string and the set from the body, as the explicit
            // binding attributes require, e.g. POST
            // api/KpiTracker/metrics/template?templateName=Base with the set as JSON.
            return await _kpiTrackerService.CreateKpiMetricsTemplate(templateName, dto, cancellationToken);
        }

        /// <summary>
        /// Получает список всех существующих шаблонов доступных в системе.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Список шаблонов</returns>
        [HttpGet]
        [Route("metrics/templates")]
        [Authorize(Roles = "Administrator")]
        public async Task<List<ListItem>> GetKpiMetricsTemplates(
            CancellationToken cancellationToken)
        {
            // Returns the whole list; the action takes no paging or filter parameters.
            return await _kpiTrackerService.GetKpiMetricsTemplates(cancellationToken);
        }

        /// <summary>
        /// Создает набор параметров для отслеживания ключевых показателей
        /// результативности из указанного шаблона. В качестве типа заказа
        /// используется указанный, а в качестве даты реализации используется
        /// текущая дата. Если шаблон не будет найден по указанному идентификатору,
        /// то выбрасывается исключение <see cref="EntityNotFoundException"/>.
        /// </summary>
        /// <param name="templateId">Идентификатор существующего шаблона</param>
        /// <param name="orderTypeId">Идентификатор типа заказа</param>
        /// <param name="calendarId">Идентификатор производственного календаря</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Объект с данными набора параметров</returns>
        [HttpPut]
        [Route("metrics/template/{templateId}")]
        [Authorize(Roles = "Administrator")]
        public async Task<KpiMetricsDto> ApplyKpiMetricsTemplate(
            int templateId,
            [FromQuery]int orderTypeId,
            [FromQuery]int? calendarId,
            CancellationToken cancellationToken)
        {
            // templateId comes from the route and the other ids from the query string. calendarId
            // is nullable, so it may be omitted and then reaches the service as null, e.g. PUT
            // api/KpiTracker/metrics/template/4?orderTypeId=2.
            return await _kpiTrackerService
                .ApplyKpiMetricsTemplate(templateId, orderTypeId, calendarId, cancellationToken);
        }

        /// <summary>
        /// Удаляет указанный шаблон из набора параметров для отследживания
        /// ключевых показателей результативности. Если шаблон не будет найден,
        /// то выбрасывается исключение <see cref="EntityNotFoundException"/>.
        /// </summary>
        /// <param name="templateId">Идентификатор шаблона</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpDelete]
        [Route("metrics/template/{templateId}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteKpiMetricsTemplate(int templateId,
            CancellationToken cancellationToken)
        {
            // Shares its route with ApplyKpiMetricsTemplate; the DELETE verb selects this action.
            await _kpiTrackerService.DeleteKpiMetricsTemplateAsync(templateId, cancellationToken);
        }

        /// <summary>
        /// Получает шаблон по названию, если шаблон найден по указанному названию.
        /// </summary>
        /// <param name="templateName">Название шаблона для поиска</param>
        [HttpGet]
        [Route("metrics/template/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindKpiMetricsTemplateByName(
            string templateName,
            CancellationToken cancellationToken)
        {
            // The name is bound from the query string, e.g. GET
            // api/KpiTracker/metrics/template/find?templateName=Base. The literal find segment
            // sits under the same prefix as {templateId}, but only this action answers GET there.
            return await _kpiTrackerService.FindKpiMetricsTemplateByName(templateName, cancellationToken);
        }

        #endregion

        #region Order Metrics

        /// <summary>
        /// Получает значения всех параметров ключевых показателей доступных для заданного заказа
        /// с применением конфигурации из параметров для отслеживания ключевых показателей соответствующего
        /// заказу типа. В случае, если для заданного типа отсутствует конфигурация параметров для отслеживания
        /// ключевых показателей, то выбрасывается исключение <see cref="EntityNotFoundException"/>
        /// </summary>
        /// <param name="orderId">Идентификатор заказа</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Конфигурация и значения ключевых показателей</returns>
        [HttpGet]
        [Route("order/{orderId}/metrics")]
        [Authorize(Roles = "Administrator,Engineer")]
        public async Task<OrderKpiMetricsDto> GetOrderKpiMetrics(
            int orderId,
            CancellationToken cancellationToken)
        {
            // The only action here open to Engineer as well as Administrator. It reads values for
            // one order and passes nothing on for saving.
            return await _kpiTrackerService.GetOrderKpiMetrics(orderId, cancellationToken);
        }

        #endregion
    }
}
