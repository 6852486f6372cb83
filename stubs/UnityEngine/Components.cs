// Stand-in for the Unity engine: built-in components (colliders, rigidbody, renderers, particles, camera); no physics or rendering
namespace UnityEngine {
  public class Collider : Component {
    public Vector3 center;
    public Vector3 size = Vector3.one;
    public bool isTrigger;

    public virtual Bounds bounds {
      // The transform's rotation and scale are ignored, while Unity's world bounds include them.
      get { return new Bounds(transform.position + center, size); }
    }
  }

  public class SphereCollider : Collider {
    public float radius = 0.5f;

    public override Bounds bounds {
      get { return new Bounds(transform.position + center, Vector3.one * (radius * 2f)); }
    }
  }

  public class Rigidbody : Component {
    public float drag;
    public Vector3 velocity;
    public bool isKinematic;
    public Vector3 centerOfMass;
  }

  public class Renderer : Component {
    public Material[] sharedMaterials = new Material[0];

    public Material sharedMaterial {
      get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
      set { sharedMaterials = new Material[] { value }; }
    }
  }

  public class MeshRenderer : Renderer {
  }

  public class SpriteRenderer : Renderer {
    public Sprite sprite;
  }

  public class ParticleSystem : Component {
    public void Play() {
    }
  }

  public class Camera : Behaviour {
    public static Camera main {
      get { return Object.FindObjectOfType<Camera>(); }
    }

    /// <summary>
    /// The point comes back unchanged, as it does from ScreenToWorldPoint, while Unity maps it
    /// through the camera's projection.
    /// </summary>
    public Vector3 WorldToScreenPoint(Vector3 position) {
      return position;
    }

    public Vector3 ScreenToWorldPoint(Vector3 position) {
      return position;
    }
  }
}
