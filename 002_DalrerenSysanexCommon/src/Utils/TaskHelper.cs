using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Utils {
	/// <summary>
	/// Helpers for task management
	/// </summary>
	public class TaskHelper {
		/// <summary>
		/// Run an orphan task of type fireforget. In this case it means that the task
		/// needs to set done.Set() when finished
		/// </summary>
		/// <param name="action">Action when the new task is started.</param>
        public static void Run(Action<ManualResetEventSlim> action)
        {
            // Blocks the caller until done is set, or up to int.MaxValue milliseconds.
            TaskHelper.RunAndWait(int.MaxValue, action);
        }
		/// <summary>
		/// Run an orphan task of type wait and success/failure. In this case it means that the task
		/// needs to set done.Set() when finished
		/// </summary>
		/// <param name="timeout">Timeout waiting for the method to be done</param>
		/// <param name="action">Action to run</param>
		/// <returns>If done was set or not</returns>
		public static bool RunAndWait(Int32 timeout, Action<ManualResetEventSlim> action) {
			var done = new ManualResetEventSlim();
			var failed = false;
			Task.Run(() => {
				//Run the action under a new task so that it does not
				//interfere this task
				try {
					action(done);
				} catch (Exception) {
					failed = true;
					done.Set();
				}
			});
			// If the action throws, the wait ends at once and this returns false.
			done.Wait(timeout);
			return done.IsSet && !failed;
		}
		/// <summary>
		/// Run a custom action after timeout
		/// </summary>
		/// <param name="timeout">Timeout waiting for the method to be done</param>
		/// <param name="action">Action to run</param>
		/// <param name="success">Success action to take if not timeout</param>
		/// <param name="failure">Failure action to take if timeout</param>
		public static void RunAndWait(int timeout, Action<ManualResetEventSlim> action, Action success, Action failure)
        {
			// The outer task does the waiting so the caller is never blocked.
			Task.Run(() => {
				if (RunAndWait(timeout, action))
					success();
				else
					failure();
			});
		}
	}
}
