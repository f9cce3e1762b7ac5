/*
 * Maps a message type name to the full type name of the handler class created for it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DALNOVAN.Integration.Servicebus.Core
{
    [Serializable]
    public class MessageHandlerConfiguration
    {
        [Key]
        [Required]
        public string MessageType { get; set; }
        public string FullClassName { get; set; }
    }
}
