using System;
using System.Collections.Generic;

namespace RalvoRo
{
    /// <summary>
    /// Undo and redo of the recorded edits. Each step holds how to undo and how to redo it; what
    /// a step does while it is undone or redone is not recorded again.
    /// </summary>
    public class UndoRedoManager : Singleton<UndoRedoManager>
    {
        private readonly Stack<Action[]> m_UndoSteps = new Stack<Action[]>();
        private readonly Stack<Action[]> m_RedoSteps = new Stack<Action[]>();
        private bool m_IsReplaying;

        public void Record(Action undo, Action redo)
        {
            if (m_IsReplaying)
            {
                return;
            }
            m_UndoSteps.Push(new[] { undo, redo });
            m_RedoSteps.Clear();
        }

        public void Undo()
        {
            if (m_UndoSteps.Count > 0)
            {
                Action[] step = m_UndoSteps.Pop();
                Replay(step[0]);
                m_RedoSteps.Push(step);
            }
        }

        public void Redo()
        {
            if (m_RedoSteps.Count > 0)
            {
                Action[] step = m_RedoSteps.Pop();
                Replay(step[1]);
                m_UndoSteps.Push(step);
            }
        }

        public void Clear()
        {
            m_UndoSteps.Clear();
            m_RedoSteps.Clear();
        }

        private void Replay(Action action)
        {
            m_IsReplaying = true;
            try
            {
                action();
            }
            finally
            {
                m_IsReplaying = false;
            }
        }
    }
}
