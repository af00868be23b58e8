using System;

namespace SyvaTro.CorrelationGuid.Abstractions
{
    /// <summary>
    /// Makes correlation ids that are the same every time for the same name.
    /// </summary>
    public interface ICorrelationGuidService
    {
        Guid Create(string name, int version);
    }
}
