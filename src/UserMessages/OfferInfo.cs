/*
 * Holds an offer's show and message types; Show passes the message type to ShowModule, which must
 * be assigned first.
 */
using System;
using UnityEngine;

namespace UserMessages
{
    [Serializable]
    public class OfferInfo
    {
        public ShowTypeOffer m_ShowType;
        public TypeUserMessage m_TypeMessage;
        [NonSerialized] public IShow ShowModule;
        
        
        public bool Show()
        {
            return ShowModule.Show(m_TypeMessage);
        }
    }
}
