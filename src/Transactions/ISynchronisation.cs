/*
 * Disposable unit of work with Begin, Commit and Complete steps.
 */
using System;

namespace Shared.Transactions
{
    public interface ISynchronisation : IDisposable
    {
        void Begin();
        void Commit();
        void Complete();
    }
}
