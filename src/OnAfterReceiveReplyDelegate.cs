/*
 * Callback shape for inspecting or replacing a reply after it arrives.
 */
using System.ServiceModel.Channels;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public delegate void OnAfterReceiveReplyDelegate(ref Message reply, object correlationState);
}
