// Stand-in for the Unity engine: assets (Material, Texture, Texture2D, Sprite, AssetBundle) and WWW reading local files
using System.IO;
using System.Text;

namespace UnityEngine {
  public class Material : Object {
    public Color color = Color.white;

    /// <summary>
    /// Both arguments are ignored, while Unity sets the named shader property.
    /// </summary>
    public void SetFloat(string name, float value) {
    }
  }

  public class Texture : Object {
  }

  public class Texture2D : Texture {
  }

  public class Sprite : Object {
  }

  public class AssetBundle : Object {
    public static AssetBundle LoadFromFile(string path) {
      if (!File.Exists(path)) {
        Debug.LogError("Unable to open archive file: " + path);
        return null;
      }
      AssetBundle bundle = new AssetBundle();
      bundle.name = Path.GetFileNameWithoutExtension(path);
      return bundle;
    }
  }

  public class WWW {
    private readonly int m_frame;
    private readonly string m_error;
    private readonly byte[] m_bytes;
    private Texture2D m_texture;

    public WWW(string url) {
      this.url = url;
      m_frame = Host.s_frame;
      string path = url.StartsWith("file://") ? url.Substring(7) : url;
      // Any other scheme fails here without a request, unlike Unity, which fetches it; a local
      // file is read at once but reported only from the next frame.
      if (url.Contains("://") && !url.StartsWith("file://")) {
        m_error = "Couldn't resolve host name";
      } else if (!File.Exists(path)) {
        m_error = "Couldn't open file " + path;
      } else {
        m_bytes = File.ReadAllBytes(path);
      }
    }

    public string url { get; private set; }

    public bool isDone {
      get { return Host.s_frame > m_frame; }
    }

    public string error {
      get { return isDone ? m_error : null; }
    }

    public byte[] bytes {
      get { return isDone && m_bytes != null ? m_bytes : new byte[0]; }
    }

    public string text {
      get { return Encoding.UTF8.GetString(bytes); }
    }

    public Texture2D texture {
      get {
        if (m_texture == null) {
          m_texture = new Texture2D();
          m_texture.name = Path.GetFileNameWithoutExtension(url);
        }
        return m_texture;
      }
    }
  }
}
