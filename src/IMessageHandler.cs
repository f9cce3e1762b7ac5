namespace DALNOVAN.Integration.Servicebus.Core
{
    /// <summary>
    /// Handler contract that covers both one-way and request/response messages.
    /// </summary>
    public interface IMessageHandler
    {
        /// <summary>
        /// The proxy treats a null return as "no response" and sends nothing back.
        /// </summary>
        IMessageBase HandleRequestResponse(object message);        

         void Handle(object message);

        /// <summary>
        /// mandates to morph itself into a request/response message handler in other to 
        /// handle a request response communication from a client.. most message handler are 
        /// one way (in-process comm).. so they dont matter..but there are handlers that have to 
        /// gain access to the network and fetch data from remote object
        /// </summary>
        bool HandlesRequestResponseMessages { get;}
        
        /// <summary>
        /// mandates to morph itself into a one way message handler to handle a one way message comming in from a client
        /// </summary>
        bool HandlesOneWayMessages { get; }

        /// <summary>
        /// To establish which handlers run first
        /// </summary>
        int Priority { get; }

        /// <summary>
        /// Primarily we make this client side message handler to be false so that they dont require that 
        /// a message be serialized on the sever before they are called..also a messaging is never sent 
        /// to a client so no special instructions are going to be required after they are returned from
        /// wcf (unlike the server) then they go back to the
        ///  original caller
        /// </summary>
         bool DeserializeRequestMessage  { get; }
    }
    


}
