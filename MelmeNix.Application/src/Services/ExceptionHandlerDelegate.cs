/*
 * Callback that receives an exception to handle and returns nothing.
 */
namespace MelmeNix.Application.Services
{
    using System;

    public delegate void ExceptionHandlerDelegate(Exception e);
}
