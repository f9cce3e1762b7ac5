/*
 * Accumulates responses and exceptions in two separate lists, each kept in the order its items are
 * added. Nothing links an error to a response, and duplicates and nulls are stored as given.
 */
using System;
using System.Collections.Generic;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class MultiResponses<TResponse>
    {
        readonly List<TResponse> _Responses;
        readonly List<Exception> _Errors;

        public MultiResponses()
        {
            _Responses = new List<TResponse>();
            _Errors = new List<Exception>();
        }

        public void AddError(Exception error)
        {
            _Errors.Add(error);
        }

        public void AddResponse(TResponse response)
        {
            _Responses.Add(response);
        }

        /// <summary>
        /// Exposes the live list rather than a copy, so later AddResponse calls show up in it, and
        /// adding while it is being enumerated makes the enumeration throw.
        /// </summary>
        public IEnumerable<TResponse> Responses
        {
            get { return _Responses; }
        }

        public IEnumerable<Exception> Errors
        {
            get { return _Errors; }
        }

        public int ResponseCount
        {
            get { return _Responses == null ? 0 : _Responses.Count; }
        }
    }
}
