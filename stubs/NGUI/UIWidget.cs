// Stand-in for NGUI: widgets (UIWidget, UILabel, UISprite, UITexture) that hold their state; nothing is drawn
using UnityEngine;

public class UIWidget : MonoBehaviour {
  public Color color = Color.white;

  public float alpha {
    get { return color.a; }
    set { color.a = value; }
  }

  public virtual void MakePixelPerfect() {
  }
}

public class UILabel : UIWidget {
  public string text = "";
}

public class UISprite : UIWidget {
}

public class UITexture : UIWidget {
  public Texture mainTexture;
}
