using System;

namespace Dalreren.Sysanex.Common.Specials
{
    /// <summary>
    /// This class is used to execute an action in a Dispose method to simulate a finally blocker
    /// being run after a using block has finished.
    /// </summary>
    internal sealed class ActionOnDispose : IDisposable
    {
        private readonly Action _onDispose;
        private bool _isDisposed;

        public ActionOnDispose(Action onDispose)
        {
            _onDispose = onDispose ?? throw new ArgumentNullException(nameof(onDispose));
        }

        public void Dispose()
        {
            // Repeated Dispose calls run the action only once.
            if (_isDisposed)
                return;

            // The flag is set before the call, so an action that throws is not run again by a
            // later Dispose.
            _isDisposed = true;

            _onDispose();
        }
    }
}
