using UnityEngine;
using UnityEngine.UI;

public class ShopPrefab : MonoBehaviour {

    public Image skinImage;
}
