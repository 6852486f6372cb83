// Stand-in for the Amazon store component of the IAP plug-in: there is no Amazon store here.
using UnityEngine;

public class AmazonIAPManager : MonoBehaviour {
  private void Awake() {
    Debug.Log("IAP: Amazon store not available");
  }
}
