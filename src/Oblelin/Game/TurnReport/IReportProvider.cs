/*
 * Disposable report source that exposes its data type and has initialize and next steps.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.TurnReport
{
    public interface IReportProvider : IDisposable
    {
        Type DataType { get; }
        void Initialize();
        void Next();
    }
}
