/*
 * Holds a one-shot result callback: SetCallBack arms it, Complete passes one result to it and
 * disarms it, and Reset disarms it without calling it. The flag isCalled is static, so every
 * AdvertNode shares it.
 */
using System;

namespace Advertising
{
    internal class AdvertNode
    {
        protected static bool isCalled = true;
        private Action<AdStateResult> callback;

        /// <summary>
        /// True if the callback was called at least once after <see cref="SetCallBack"/>.
        /// </summary>
        public bool IsCallBack
        {
            get
            {
                return isCalled;
            }
        }

        public void SetCallBack(Action<AdStateResult> newCallback)
        {
            callback = newCallback;
            isCalled = false;
        }
        
        public void Complete(AdStateResult result)
        {
            if (isCalled)
            {
                return;
            }

            // The flag is set before the callback runs, so a Complete made from inside the
            // callback returns early.
            isCalled = true;
            
            if (callback != null)
            {
                var action = callback;
                callback = null;
                action(result);
            }
        }

        public void Reset()
        {
            callback = null;
            // ReSharper disable once RedundantAssignment
            isCalled = true;
        }
    }
}
