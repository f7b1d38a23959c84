/*
 * Runs a horizontal skin carousel backed by a saved ownership string. Initialise must be called
 * first: it gathers the ShopItem children, fits the saved string to their count, builds one entry
 * per skin and centres the skin in use. Each frame Update enlarges entries near the centre,
 * derives the selected index from the scroll offset, toggles the select and buy buttons and, when
 * not dragged, eases toward the slot chosen on drag end. Buying and selecting write coins and the
 * string back to SaveManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Mask))]

public class ShopManager : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{

    public RectTransform container;
    public GameObject contentPrefab;
    public RectTransform shopItemParent;
    public ParticleSystem unlockParticle;
    public Text currencyAmmountText;
    public Text unlockCost;
    public Vector2 scale;
    public Vector2 spaceBetween;
    public Vector2 offset;
    public float maxScale, scaleZone;
    public int skinPrices;
    public GameObject shopSelectButton, shopBuyButton;

    private int currencyAmmount;
	/// <summary>
	/// One character per skin in skinId order: '0' locked, '1' owned, '2' owned and in use.
	/// </summary>
	private string shopData;
    private List<ShopItem> shopItemData;
    private List<RectTransform> shopImages;
	private Vector2 originalScale;
	/// <summary>
	/// startingPos is the container x that maps to index 0, and each spacing further left is one
	/// index more; zeroPos is the world x of the first entry at that offset, the centre line for
	/// scaling.
	/// </summary>
	private float startingPos, zeroPos;
	private bool isDragged;
	private int currentIndex;
	private float targetXPosition;
	
	private void Update()
	{
		foreach (var item in shopImages)
		{
			if(Mathf.Abs(item.position.x - zeroPos) < scaleZone)
			{
				// Scale falls linearly from maxScale at the centre line to normal at scaleZone
				// away, e.g. zone 200 and distance 50 give a lerp factor of 0.75.
				item.localScale = Vector2.Lerp(originalScale, originalScale * maxScale, 1f - Mathf.Abs(item.position.x - zeroPos)/scaleZone);
			}else{
				item.localScale = originalScale;
            }
		}

		// Adding half a spacing rounds to the nearest slot: startingPos 300, spacing 200 and
		// container x 90 give (300-90+100)/200 = 1.55, which floors to 1.
		currentIndex = Mathf.FloorToInt((startingPos - container.anchoredPosition.x + spaceBetween.x/2)/spaceBetween.x);
		currentIndex = Mathf.Clamp (currentIndex, 0, shopImages.Count - 1);

        // Both '1' and '2' count as owned, so either one shows the select button.
        if (shopData[currentIndex] >= '1')
        {
            shopSelectButton.SetActive(true);
            shopBuyButton.SetActive(false);
        }else{
            shopSelectButton.SetActive(false);
            shopBuyButton.SetActive(true);
        }

        if (!isDragged)
		{
			container.anchoredPosition = new Vector2 (Mathf.MoveTowards (container.anchoredPosition.x, targetXPosition, 5.0f), container.anchoredPosition.y);
		}
	}

    private void OnEnable() {
		currencyAmmount = SaveManager.Coins;
		currencyAmmountText.text = currencyAmmount + "x";
        if (unlockCost)
        {
            unlockCost.text = skinPrices.ToString();
        }
	}

    private void DeleteShopData()
	{
		SaveManager.ShopData = "2";
	}
		

	private void LoadShopData(){
		shopItemData = new List<ShopItem>();
	    foreach (RectTransform o in shopItemParent)
	    {
	        shopItemData.Add(o.GetComponent<ShopItem>());
	    }
	    // Sorting by skinId makes the list index, the shopData character and the carousel slot all
	    // refer to the same skin.
	    shopItemData.Sort((x, y) => x.skinId.CompareTo(y.skinId));

        shopData = SaveManager.ShopData;
		currencyAmmount = SaveManager.Coins;

		// A shorter saved string is padded with '0' for new skins and keeps existing ownership,
		// e.g. "21" with four skins becomes "2100".
		if(shopData.Length < shopItemData.Count){
			List<char> temp = new List<char> ();

			temp.AddRange(shopData.ToCharArray ());

			for (int i = temp.Count; i < shopItemData.Count; i++) {
				temp.Add ('0');
			}
			shopData = new string (temp.ToArray ());
			SaveManager.ShopData = shopData;
		}else if(shopData.Length > shopItemData.Count){
			shopData = "2";
			for (int i = 1; i < shopItemData.Count; i++) {
				shopData += "0";
			}
			SaveManager.ShopData = shopData;
		}
	}

	private void GenerateShop()
	{		
	    RectTransform tempTransform;
		shopImages = new List<RectTransform> ();

		Vector2 tempVector = offset;
		Vector2 tempSizeDelta = container.sizeDelta;

		tempSizeDelta.x = this.GetComponent<RectTransform> ().sizeDelta.x + (shopItemData.Count - 1) * spaceBetween.x;
		container.sizeDelta = tempSizeDelta;
		// Entries start half the total spread left of centre, so the row is centred before
		// offset.x is added.
		tempVector.x = - (shopItemData.Count - 1) / 2.0f * spaceBetween.x;
		tempVector.x += offset.x;
			    
        for (var i = 0; i < shopItemData.Count; i++)
		{
			tempTransform = Instantiate (contentPrefab).transform as RectTransform;
			tempTransform.SetParent (container);
			tempTransform.localScale = scale;
            tempTransform.localRotation = Quaternion.Euler (Vector3.zero);
            tempTransform.anchoredPosition = tempVector;
			tempVector += spaceBetween;
            tempTransform.GetComponent<ShopPrefab>().skinImage.sprite = shopData[i] >= '1' ? shopItemData[i].shopSprite : shopItemData[i].lockedSprite;
            shopImages.Add (tempTransform);
		}

		startingPos = -(this.GetComponent<RectTransform> ().sizeDelta.x - container.sizeDelta.x) / 2.0f;
		container.anchoredPosition = new Vector2(startingPos, container.anchoredPosition.y);

		zeroPos = shopImages [0].position.x;
		originalScale = shopImages [0].localScale;

		// Opens on the skin in use; with no '2' present IndexOf gives -1, which puts the target
		// one spacing right of index 0.
		currentIndex = shopData.IndexOf ('2');
		targetXPosition = startingPos - currentIndex * spaceBetween.x;
		container.anchoredPosition = new Vector2 (targetXPosition, container.anchoredPosition.y);
	}

	public void Initialise()
	{
		LoadShopData ();
		GenerateShop ();
	}

	public void OnBeginDrag(PointerEventData data)
	{
		isDragged = true;
	}

	public void OnEndDrag (PointerEventData data)
	{
		isDragged = false;
		targetXPosition = startingPos - currentIndex * spaceBetween.x;
	}

	public void BuySelected()
	{
		if(currencyAmmount < skinPrices){
            AudioManager.Instance.PlaySkinLockedClip();
			return;
		}
		currencyAmmount -= skinPrices;
		currencyAmmountText.text = currencyAmmount + "x";
		char[] tempData = shopData.ToCharArray ();
		tempData [currentIndex] = '1';
		shopData = new string (tempData);

        if (unlockParticle)
        {
            unlockParticle.Play();
        }
        shopImages[currentIndex].GetComponent<ShopPrefab>().skinImage.sprite = shopItemData[currentIndex].shopSprite;
		SaveManager.Coins = currencyAmmount;
		SaveManager.ShopData = shopData;

		// Starting at -1 leaves one owned skin out, so "2110" reports 2 to the shop achievement.
		int count = -1;
		foreach (char c in shopData) {
			if(c > '0'){
				count += 1;
			}
		}
        AudioManager.Instance.PlaySkinUnlockedClip();
        SocialManager.ReportAchievement(Achievement.Type.shop, count);
	}

	public void UseSelected()
	{
		char[] tempData = shopData.ToCharArray ();
		// Demoting every '2' first leaves exactly one skin in use after the next line.
		for (int i = 0; i < tempData.Length; i++) {
			if(tempData[i] == '2'){
				tempData [i] = '1';
			}
		}
		tempData [currentIndex] = '2';
		shopData = new string (tempData);

		SaveManager.ShopData = shopData;
	}

	public bool CanUnlockNewSkin()
	{
		currencyAmmount= SaveManager.Coins;
		if(currencyAmmount < skinPrices){
			return false;
		}
		foreach (char c in shopData) {
			if(c == '0'){
				return true;
			}
		}
		return false;
	}

    public ShopItem GetCurrentShopItem()
    {
        return shopItemData[currentIndex];
    }
}
