/*
 * Parameter objects for user messages: a base class holds the message type and the accept and
 * cancel callbacks, and a generic subclass adds strongly typed UI parameters.
 */
using System;

namespace UserMessages
{
    public abstract class DefaultUserMessageParams
    {
        protected TypeUserMessage m_Type;
        public TypeUserMessage TypeMessage { get { return m_Type; } }

        public Action OnAccept;
        public Action OnCancel;

        public abstract DefaultUserMessageUIParams GetUIParams();
    }

    public class UserMessageParams<T> : DefaultUserMessageParams where T : DefaultUserMessageUIParams
    {
        public T UIParams;

        /// <summary>
        /// Returns the typed field as the base UI type, so callers can read it without knowing T;
        /// it is null if UIParams was never assigned.
        /// </summary>
        public override DefaultUserMessageUIParams GetUIParams()
        {
            return UIParams;
        }
    }

    public class DefaultUserMessageUIParams
    {
    }
}
