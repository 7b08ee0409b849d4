// Plain stand-in of the Unity engine: MonoBehaviour and its coroutines, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        internal int fixedStepsSeen;
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            methodName = NameOf(routine);
        }

        internal static string NameOf(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            int a = n.IndexOf('<'), b = n.IndexOf('>');
            return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
        }

        internal bool Ready()
        {
            if (waitingFor == null) return true;
            if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
            if (waitingFor is WaitForFixedUpdate) return Engine.fixedSteps > fixedStepsSeen;
            if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
            if (waitingFor is WaitUntil) return ((WaitUntil)waitingFor).predicate();
            return true;
        }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            lastFrame = Engine.frame;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
                waitingFor = current;
                if (current is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                fixedStepsSeen = Engine.fixedSteps;
                return;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            // No check of the object's active state is made before this first step; Unity refuses
            // to start a coroutine on an inactive object and logs an error.
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object[] args = value == null ? new object[0] : new object[] { value };
            return StartCoroutine((IEnumerator)Engine.Find(GetType(), methodName).Invoke(this, args));
        }
        public void StopCoroutine(string methodName)
        {
            // Matching goes by the name taken from the routine's type, so this also stops
            // coroutines started with an IEnumerator, while Unity stops by name only those started
            // with a method name.
            foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this && c.methodName == methodName) c.done = true;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this && c.stack.Contains(routine)) c.done = true;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this) c.done = true;
        }
    }
}
