// Stand-in for Prism 4's MEF service locator adapter (Microsoft.Practices.Prism.MefExtensions): ServiceLocator answered by a MEF container.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using CommonServiceLocator;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Resolves service locator requests from the exports of a composition container; the key is
    /// the contract name.
    /// </summary>
    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer _compositionContainer;

        public MefServiceLocatorAdapter(CompositionContainer compositionContainer)
        {
            _compositionContainer = compositionContainer;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            var contractName = key ?? AttributedModelServices.GetContractName(serviceType);
            var exports = _compositionContainer.GetExports(serviceType, null, contractName).ToList();
            if (exports.Count == 0)
            {
                throw new ActivationException(FormatActivationExceptionMessage(new CompositionException("No export found."), serviceType, key));
            }

            return exports[0].Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _compositionContainer.GetExports(serviceType, null, AttributedModelServices.GetContractName(serviceType)).Select(export => export.Value).ToList();
        }
    }
}
