/*
 * Sets a shop button's content and background from a state character, and returns the sprite of
 * its character image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{


	public GameObject lockedContent;
	public GameObject unlockedContent;
	public Text priceText;
	public Image backgroundImage;

	public void Initialise(char state, Sprite lockedSprite, Sprite unlockedSprite, Sprite activeSprite)
	{
		// '0' means locked, '1' unlocked and '2' active. Any other character leaves the button
		// unchanged.
		if (state == '0')
		{
			lockedContent.SetActive(true);
			unlockedContent.SetActive(false);
			backgroundImage.sprite = lockedSprite;
		}
		else if (state == '1')
		{
			lockedContent.SetActive(false);
			unlockedContent.SetActive(true);
			backgroundImage.sprite = unlockedSprite;
		}
		else if (state == '2')
		{
			lockedContent.SetActive(false);
			unlockedContent.SetActive(true);
			backgroundImage.sprite = activeSprite;

		}
	}

	public Sprite GetCharacterImage()
	{
		// This depends on a child named "Image" under the unlocked content, with an Image
		// component on it.
		return unlockedContent.transform.FindChild ("Image").GetComponent<Image> ().sprite;
	}
}
