// Stand-in for the Unity engine: coroutines and the yield instructions they wait on
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class YieldInstruction {
  }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float m_seconds;

    public WaitForSeconds(float seconds) {
      m_seconds = seconds;
    }
  }

  public sealed class WaitForFixedUpdate : YieldInstruction {
  }

  public sealed class WaitForEndOfFrame : YieldInstruction {
  }

  public sealed class Coroutine : YieldInstruction {
    internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Other, Download }

    internal readonly MonoBehaviour m_owner;
    internal readonly IEnumerator m_routine;
    internal readonly string m_method_name;
    internal bool m_done;
    private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
    private readonly List<Coroutine> m_waiters = new List<Coroutine>();
    private Wait m_wait;
    private double m_until;
    private int m_tick;
    private int m_frame;
    private WWW m_download;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method_name) {
      m_owner = owner;
      m_routine = routine;
      m_method_name = method_name;
      m_stack.Push(routine);
    }

    internal bool ready(Wait phase) {
      if (m_tick >= Host.s_tick) {
        return false;
      }
      switch (m_wait) {
        case Wait.Frame: return phase == Wait.Frame && Host.s_frame > m_frame;
        case Wait.Seconds: return phase == Wait.Frame && Host.s_frame > m_frame && Host.s_time >= m_until - 1e-6;
        case Wait.Download: return phase == Wait.Frame && m_download.isDone;
        case Wait.Other: return false;
        default: return phase == m_wait;
      }
    }

    internal void stop() {
      m_done = true;
    }

    internal void resume() {
      while (!m_done) {
        if (m_stack.Count == 0) {
          m_done = true;
          foreach (Coroutine waiter in m_waiters) {
            if (!waiter.m_done) {
              waiter.resume();
            }
          }
          return;
        }
        IEnumerator top = m_stack.Peek();
        bool more;
        try {
          more = top.MoveNext();
        } catch (Exception e) {
          Debug.LogException(e);
          m_done = true;
          return;
        }
        if (!more) {
          m_stack.Pop();
          continue;
        }
        object y = top.Current;
        if (m_done) {
          return;
        }
        if (y is IEnumerator) {
          m_stack.Push((IEnumerator)y);
          continue;
        }
        if (y is Coroutine && ((Coroutine)y).m_done) {
          continue;
        }
        m_tick = Host.s_tick;
        m_frame = Host.s_frame;
        m_wait = Wait.Frame;
        if (y is WaitForSeconds) {
          m_wait = Wait.Seconds;
          m_until = Host.s_time + ((WaitForSeconds)y).m_seconds;
        } else if (y is WaitForFixedUpdate) {
          m_wait = Wait.Fixed;
        } else if (y is WaitForEndOfFrame) {
          m_wait = Wait.EndOfFrame;
        } else if (y is WWW) {
          m_wait = Wait.Download;
          m_download = (WWW)y;
        } else if (y is Coroutine) {
          m_wait = Wait.Other;
          ((Coroutine)y).m_waiters.Add(this);
        }
        return;
      }
    }
  }
}
