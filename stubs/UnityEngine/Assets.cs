// Stand-in for the Unity engine: assets (Material, Texture, Texture2D, Sprite, AssetBundle) and WWW reading local files
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
  public class Material : Object {
    public Color color = Color.white;
    private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

    public Material() {
    }

    public Material(Material source) {
      name = source.name;
      color = source.color;
      m_floats = new Dictionary<string, float>(source.m_floats);
    }

    public void SetFloat(string name, float value) {
      m_floats[name] = value;
    }

    public float GetFloat(string name) {
      float value;
      return m_floats.TryGetValue(name, out value) ? value : 0f;
    }
  }

  public class Texture : Object {
    public int width;
    public int height;
  }

  public class Texture2D : Texture {
    internal byte[] m_data;

    public Texture2D() {
    }

    public Texture2D(int width, int height) {
      this.width = width;
      this.height = height;
    }
  }

  public class Sprite : Object {
  }

  public class AssetBundle : Object {
    public string path;

    public static AssetBundle LoadFromFile(string path) {
      if (!File.Exists(path)) {
        Debug.LogError("Unable to open archive file: " + path);
        return null;
      }
      AssetBundle bundle = new AssetBundle();
      bundle.name = Path.GetFileNameWithoutExtension(path);
      bundle.path = path;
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
          m_texture.m_data = bytes;
        }
        return m_texture;
      }
    }
  }
}
