/*
 * Looks up a message instance by its MessageType metadata, using MEF to import every exported
 * IMessageBase from the catalog inherited from MefProvider.
 */
using DALNOVAN.Integration.Servicebus.Core;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.Linq;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public class MessageProvider : MefProvider
  {
    [ImportMany]
    public IEnumerable<System.Lazy<IMessageBase, IMessageTypeMetadata>> Messages { get; set; }

    /// <summary>
    /// Composition runs here, so Messages is filled before GetMessage reads it.
    /// </summary>
    protected MessageProvider()
    {
      var container = new CompositionContainer(AggregateCatalog);
      container.ComposeParts(this);
    }

    public static IMessageBase GetMessage(string messageType)
    {
      // A new provider and container are built on every call. FirstOrDefault returns null when
      // nothing matches, and only the first matching lazy export is instantiated.
      var messageProvider = new MessageProvider();
      IMessageBase message =
        messageProvider.Messages.Where(handler => handler.Metadata.MessageType == messageType).Select(
          handler => handler.Value).FirstOrDefault();
      return message;
    }
  }
}
