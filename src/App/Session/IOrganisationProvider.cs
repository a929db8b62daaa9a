/*
 * Exposes the organisation that the current session works for.
 */
using Shared.Models;

namespace Shared.App.Session
{
    public interface IOrganisationProvider
    {
        IOrganisation Organisation { get; }
    }
}
