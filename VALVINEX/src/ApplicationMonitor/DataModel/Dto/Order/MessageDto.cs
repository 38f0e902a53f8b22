/*
 * A message on an order: its type and text, its author as both id and name, and its times.
 */
using System;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class MessageDto
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public MessageType Type { get; set; }
        public string Text { get; set; }
        public int CreatedById { get; set; }
        public string CreatedBy { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Modified is nullable, unlike Created, so a message never edited can carry no value.
        /// </summary>
        public DateTime? Modified { get; set; }
    }
}
