/*
 * Exports one shared instance through MEF; each read of RegisterProduct resolves the action from
 * the service locator and refreshes its state before returning it.
 */
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.Services;


namespace MelmeNix.Application.FoundationObjects.Actions
{
    [Export(typeof(IInfoManagementActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InfoManagementActions : IInfoManagementActions
    {
        public IAction RegisterProduct
        {
            get
            {
                BaseAction result = ServiceLocator.Current.GetInstance<RegisterProductAction>();
                result.UpdateState();
                return result;
            }
        }
    }
}
