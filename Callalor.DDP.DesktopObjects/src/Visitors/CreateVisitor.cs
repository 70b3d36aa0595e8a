/*
 * Creates a desktop object by moving it through its creation states. Each visit optionally times
 * the work, records the pool as failure handler, verifies the object isn't created, and marks it
 * Creating. It then runs PreCreate, hands this same visitor to Iterate, marks the object Created
 * and runs PostCreate. Any exception marks it CreationFailed and is rethrown.
 */
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects.Performance;

namespace Callalor.DDP.DesktopObjects.Visitors
{
    public class CreateVisitor : IDesktopObjectVisitor
    {
        private readonly DesktopObjectPool _failureHandler;

        protected internal CreateVisitor(DesktopObjectPool failureHandler)
        {
            _failureHandler = failureHandler;
        }

        public void Visit(DesktopObject desktopObject)
        {
            try
            {
                long idPerf = 0;
                if (PerformanceManager.IsInitialized)
                {
                    // For pool GUID "P" and name "Menu" the timing key is "P / Menu".
                    string key = desktopObject.AttachedDesktopObjectPool.GUID + " / " +desktopObject.Name;
                    idPerf = PerformanceManager.GetInstance().Start("Create Visitor", "Visit", key,  desktopObject.GetType().ToString());
                }
                desktopObject.FailureHandler = _failureHandler;

                desktopObject.VerifyNotCreated();
                desktopObject.OnCreating();

                desktopObject.State = DesktopObjectState.Creating;
                desktopObject.PreCreate();
                // Runs while this object is still in the Creating state, before it is marked
                // Created.
                desktopObject.Iterate(this, true);
                desktopObject.State = DesktopObjectState.Created;
                desktopObject.PostCreate();

                desktopObject.OnCreated();
                if (PerformanceManager.IsInitialized)
                {
                    PerformanceManager.GetInstance().Stop(idPerf);
                }
            }
            catch
            {
                // The bare throw rethrows the original exception with its stack trace intact.
                desktopObject.State = DesktopObjectState.CreationFailed;
                throw;
            }
        }
    }

}
