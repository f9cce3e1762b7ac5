/*
 * Pre-send callback; it may swap the request through ref and returns an object.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public delegate Object OnBeforeSendRequestDelegate(ref Message request, IClientChannel channel);
}
