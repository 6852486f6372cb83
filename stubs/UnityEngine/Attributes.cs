// Stand-in for the Unity engine: serialization and component attributes
using System;

namespace UnityEngine {
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute {
  }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class RangeAttribute : Attribute {
    public readonly float min;
    public readonly float max;

    public RangeAttribute(float min, float max) {
      this.min = min;
      this.max = max;
    }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public sealed class RequireComponent : Attribute {
    internal readonly Type[] m_types;

    /// <summary>
    /// This stub takes one type only, while Unity also has constructors taking two or three.
    /// </summary>
    public RequireComponent(Type requiredComponent) {
      m_types = new Type[] { requiredComponent };
    }
  }
}
