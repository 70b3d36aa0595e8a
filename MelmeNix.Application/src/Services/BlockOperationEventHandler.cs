/*
 * Two sender-only callbacks marking the start and the end of a block operation.
 */
namespace MelmeNix.Application.Services
{
    public delegate void BlockOperationEndEventHandler(object sender);
    public delegate void BlockOperationStartEventHandler(object sender);
}
