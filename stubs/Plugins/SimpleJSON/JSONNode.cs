// Replacement for SimpleJSON's JSONNode (the members the game reads): a parsed JSON value.
// Its kinds are the library's JSONNodeType, kept in src/SimpleJSON and compiled here.
using System.Collections.Generic;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly string m_Value;
        private readonly Dictionary<string, JSONNode> m_Children;
        private readonly List<JSONNode> m_Items;

        internal JSONNode(JSONNodeType tag, string value)
        {
            Tag = tag;
            m_Value = value;
            if (tag == JSONNodeType.Object) m_Children = new Dictionary<string, JSONNode>();
            if (tag == JSONNodeType.Array) m_Items = new List<JSONNode>();
        }

        public JSONNodeType Tag { get; private set; }

        /// <summary>The text of a string, number, boolean or null; empty for an object or array.</summary>
        public string Value
        {
            get { return m_Value ?? ""; }
        }

        /// <summary>The member of an object under this key; null when there is none.</summary>
        public JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return m_Children != null && m_Children.TryGetValue(key, out node) ? node : null;
            }
        }

        internal void Add(string key, JSONNode node)
        {
            if (m_Children != null) m_Children[key] = node;
            else m_Items.Add(node);
        }
    }
}
