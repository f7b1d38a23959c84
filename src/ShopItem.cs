/*
 * Per-skin shop data: owned and locked sprites, the player mesh and material, and an id that sets
 * shop order.
 */
using UnityEngine;


public class ShopItem : MonoBehaviour
{

    public Sprite shopSprite, lockedSprite;
    public Mesh playerMesh;
    public Material playerMaterial;
    public int skinId;
}
