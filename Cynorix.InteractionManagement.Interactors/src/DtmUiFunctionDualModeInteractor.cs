/*
 * Adds IDtmUiFunctionDualMode to the non-modal UI function interactor without any further members.
 */
using Cynorix.ClrExtension;

namespace Cynorix.InteractionManagement.Interactors
{
    internal class DtmUiFunctionDualModeInteractor : DtmUiFunctionNonModalInteractor, IDtmUiFunctionDualMode
    {
    }
}
