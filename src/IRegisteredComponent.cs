#region Namespaces

using System;
using UnityEngine;

#endregion

/// <summary>
/// Interface for components to be registered with a
/// <see cref="ComponentRegistry{TBase}"/>.
/// </summary>
public interface IRegisteredComponent
{
    /// <summary>
    /// Gets the most specific base class for which this instance should be
    /// registered. For example, if your class <c>MyTool</c> inherits directly
    /// from <see cref="IRegisteredComponent"/>, it should return
    /// <c>typeof(IRegisteredComponent)</c>. If <c>MyTool</c> were itself
    /// derived from another class, e.g. <c>BaseMyTool</c>, it should return
    /// <c>typeof(BaseMyTool)</c>.
    /// </summary>
    Type GetRegisteredComponentBaseClassType();
}
