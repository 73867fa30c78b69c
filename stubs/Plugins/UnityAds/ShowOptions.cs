// Stand-in for the Unity Ads SDK: the options of a show, with the callback that gets its result.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
