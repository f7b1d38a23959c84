/*
 * Data for one translated UI text: its key, an appended suffix, and font sizes for Hungarian and
 * German.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalisedItem : MonoBehaviour
{
	public Text targetText;
	public string localisationID;
	public string extraCharacter;
	public int hunSize;
	public int gerSize;
}
