using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Inspector hint for a FuncEvent field: the delegate it fills. Only the editor reads it.
    /// </summary>
    public class ShowDelegateAttribute : PropertyAttribute
    {
        public ShowDelegateAttribute(string delegateName, bool canBeEmpty)
        {
        }
    }
}
