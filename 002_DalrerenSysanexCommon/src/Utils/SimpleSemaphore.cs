/*
 * A non-reentrant spin lock over one int flag, 0 when free and 1 when held, set atomically with
 * Interlocked.Exchange. Enter polls every 10 ms until it wins the flag or uses up the wait time.
 * It returns the number of failed attempts on success, or its negative on timeout. Leave clears
 * the flag without checking who set it, so it belongs only after a successful Enter. The Action
 * overloads run the action only when entry succeeds, and always leave afterwards, even if the
 * action throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Dalreren.Sysanex.Common.Utils {
    public class SimpleSemaphore {

        private ILogger logger;
        private readonly int deltaMs = 0;
        private readonly int defaultWaitMs = 500;
        private int semaphore = 0;

        public SimpleSemaphore(int deltaMs=5, int defaultWaitMs = 500) {
            this.logger = Manager.Instance.LoggerFactory!.CreateLogger<SimpleSemaphore>();
            this.deltaMs = deltaMs;
            this.defaultWaitMs = defaultWaitMs;
        }
        public int Enter(string what, Action a) => Enter(defaultWaitMs, what, a);
        public int Enter(int waitMs, string what, Action a) {
            var i = Enter(waitMs, what);
            if(i >= 0)
            {
                try{
                    a();
                }catch {
                    throw;
                }finally{
                    Leave(what);
                }
            }
            else
                this.logger.LogDebug("Unable to enter "+what+":"+i.ToString());
            return i;
        }
        public int Enter() => Enter(defaultWaitMs);
        public int Enter(string what) => Enter(defaultWaitMs, what);
        public int Enter(int waitMs=0, string? what = null) {
            
            int i = 0;
            int delay = 10;
            int waited = 0;
            // The loop body runs at least once, so waitMs 0 still tries once and returns -1 on
            // failure. waitMs 500 allows 50 tries and returns -50 on timeout.
            do {
                if(Interlocked.Exchange(ref semaphore, 1) == 0){
                    this.logger.LogDebug("Entering "+ what + " " +i.ToString());
                    return i;
                }
                Task.Delay(delay).Wait();
                i++;
                waited += delay;
            } while(waited < waitMs);
            this.logger.LogWarning("Unable to enter "+ what + " " + (-i).ToString());
            return -i;
        }
        
        public void Leave(string? msg = null)
        {
            this.logger.LogDebug("Leaving "+msg);
            Interlocked.Exchange(ref semaphore, 0);
        }
    }
}
