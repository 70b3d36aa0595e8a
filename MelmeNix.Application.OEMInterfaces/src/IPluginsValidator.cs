/*
 * Validates a set of assembly strings and returns a sequence of strings.
 */
using System.Collections.Generic;

namespace MelmeNix.Application.OEMInterfaces
{
    public interface IPluginsValidator
    {
        IEnumerable<string> Validate(IEnumerable<string> assembliesToValidate);
    }
}
