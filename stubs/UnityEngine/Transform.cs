// Stand-in for the Unity engine: Transform (hierarchy, position and rotation; no scale)
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    internal Transform m_parent;
    internal readonly List<Transform> m_children = new List<Transform>();
    private Vector3 m_local_position;
    private Quaternion m_local_rotation = Quaternion.identity;

    internal Transform() {
    }

    public Vector3 localPosition {
      get { return m_local_position; }
      set { m_local_position = value; }
    }

    public Quaternion localRotation {
      get { return m_local_rotation; }
      set { m_local_rotation = value; }
    }

    public Vector3 position {
      // This stub ignores scale: Unity scales localPosition by the parent's scale before rotating
      // and offsetting it, while here it is only rotated and offset.
      get { return m_parent == null ? m_local_position : m_parent.position + m_parent.rotation * m_local_position; }
      set { m_local_position = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position); }
    }

    public Quaternion rotation {
      get { return m_parent == null ? m_local_rotation : m_parent.rotation * m_local_rotation; }
      set { m_local_rotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
    }

    public Vector3 eulerAngles {
      get { return rotation.eulerAngles; }
      set { rotation = Quaternion.Euler(value); }
    }

    public void Rotate(float xAngle, float yAngle, float zAngle) {
      m_local_rotation = m_local_rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public Transform parent {
      get { return m_parent; }
      set { SetParent(value, true); }
    }

    public void SetParent(Transform parent) {
      SetParent(parent, true);
    }

    public void SetParent(Transform parent, bool worldPositionStays) {
      for (Transform t = parent; t != null; t = t.m_parent) {
        if (ReferenceEquals(t, this)) {
          Debug.LogError("Cannot make " + name + " a child of itself or of its children.");
          return;
        }
      }
      Vector3 p = position;
      Quaternion r = rotation;
      bool was = gameObject.activeInHierarchy;
      attach(parent);
      if (worldPositionStays) {
        position = p;
        rotation = r;
      }
      Host.on_hierarchy_changed(gameObject, was);
    }

    internal void attach(Transform parent) {
      if (m_parent != null) {
        m_parent.m_children.Remove(this);
      }
      m_parent = parent;
      if (parent != null) {
        parent.m_children.Add(this);
      }
    }

    public Transform Find(string name) {
      Transform t = this;
      foreach (string part in name.Split('/')) {
        t = t.m_children.Find(c => c.name == part);
        if (t == null) {
          return null;
        }
      }
      return t;
    }

    public IEnumerator GetEnumerator() {
      return m_children.ToArray().GetEnumerator();
    }
  }
}
