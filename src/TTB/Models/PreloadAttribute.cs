/*
 * Declares a marker attribute that carries no data.
 */
namespace TTB.Models
{
    using System;

    /// <summary>
    /// It may be applied to properties only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PreloadAttribute : Attribute
    {
    }
}
