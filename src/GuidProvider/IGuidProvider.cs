/*
 * Source of new GUID values behind an interface, through NewGuid and NewV7Guid.
 */
using System;

namespace Shared.GuidProvider
{
    public interface IGuidProvider
    {
        Guid NewGuid();
        Guid NewV7Guid();
    }
}
