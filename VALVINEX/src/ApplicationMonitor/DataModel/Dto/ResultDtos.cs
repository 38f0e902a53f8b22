/*
 * Small result shapes: the removal state and error of an order job, a list of history entries with
 * a separate total, and an id/value pair for dictionaries.
 */
using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class OrderJobStatus
    {
        /// <summary>
        /// Uses the same RemovingStatus enum that TabOrder stores. It is nullable, so a result can
        /// carry no status at all.
        /// </summary>
        public RemovingStatus? Status { get; set; }
        public string Error { get; set; }
    }

    public class HistoryResult
    {
        /// <summary>
        /// Total is set apart from Items, so it need not equal Items.Count.
        /// </summary>
        public int Total { get; set; }
        public List<HistoryItem> Items { get; set; }
    }

    public class HistoryItem
    {
        public int Id { get; set; }
        public HistoryAction Action { get; set; }
        public int InitiatorId { get; set; }
        public string Initiator { get; set; }
        public DateTime CreationDate { get; set; }
        public string Name { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }

    public class DictionaryDto
    {
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
