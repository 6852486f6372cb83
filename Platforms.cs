/*
 * Platform checks read from Unity's runtime platform: iOS is tested directly, platform reports
 * Android or Other, and IsAmazon is always false.
 */
using UnityEngine;

public static class Platforms {
  public static bool IsAmazon {
    get { return false; }
  }

  public static bool IsiOS {
    get { return Application.platform == RuntimePlatform.IPhonePlayer; }
  }

  public static Platform platform {
    get { return Application.platform == RuntimePlatform.Android ? Platform.Android : Platform.Other; }
  }
}
