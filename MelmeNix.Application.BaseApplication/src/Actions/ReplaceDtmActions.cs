/*
 * Exposes the replace-DTM action through IReplaceDtmActions, asking ActionFactory for the
 * "ReplaceDtm" action on every read.
 */
using System.ComponentModel.Composition;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Actions
{
    [Export(typeof(IReplaceDtmActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ReplaceDtmActions : IReplaceDtmActions
    {
        public IAction ReplaceDtmAction
        {
            get { return ActionFactory.Instance.CreateAction("ReplaceDtm"); }
        }
    }
}
