// Stand-in for the game engine (not the engine itself): what a coroutine can wait for.
using System;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>
    /// Waits for a coroutine started with StartCoroutine to end.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal Host.Routine routine;
    }

    /// <summary>
    /// Scaled time.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }

        public override bool keepWaiting => !m_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;

        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }

        public override bool keepWaiting => m_predicate();
    }
}
