/*
 * Serializable base class carrying the MessageId Guid that request parameter classes inherit.
 */
using System;
using Core.Model;

namespace Core.ClientService.DataContract
{
    [System.Serializable]
    public class MessageParam
    {
        public Guid MessageId { get; set; }
    }
}
