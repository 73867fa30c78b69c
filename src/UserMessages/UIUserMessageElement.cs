/*
 * Base for UI panel elements, each tied to one message type set through Unity serialization and
 * filled through SetParameters.
 */
using UnityEngine;

namespace UserMessages
{
    public abstract class UIUserMessageElement : IPanelElementUI
    {
        [SerializeField]
        private TypeUserMessage m_TypeMessage;
        public TypeUserMessage TypeMessage { get { return m_TypeMessage; } }

        public abstract bool SetParameters(DefaultUserMessageUIParams prmts);
    }
}
