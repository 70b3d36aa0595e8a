using Fdt;
using Fdt.Dtm.Functions;
using MelmeNix.Application.Presentations.WizardBase;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Presentations.ExecuteStaticFunction
{
    /// <summary>
    /// The static function to execute, its input and its result.
    /// </summary>
    public class StaticFunctionData : WizardData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StaticFunctionData"/> class.
        /// </summary>
        /// <param name="staticFunctionProxy">The proxy that executes the function.</param>
        /// <param name="selectedFunction">The function to execute.</param>
        /// <param name="inputArguments">The input arguments of the function.</param>
        public StaticFunctionData(IStaticFunctionProxyFdt3 staticFunctionProxy, ExecutableFunction selectedFunction, FdtList<FunctionArgument> inputArguments)
        {
            StaticFunctionProxy = staticFunctionProxy;
            SelectedFunction = selectedFunction;
            InputArguments = inputArguments;
        }

        public IStaticFunctionProxyFdt3 StaticFunctionProxy { get; private set; }

        public ExecutableFunction SelectedFunction { get; private set; }

        public FdtList<FunctionArgument> InputArguments { get; private set; }

        public AsyncOperationResult<FunctionResult> FunctionResult { get; set; }
    }
}
