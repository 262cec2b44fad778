/*
 * Fills a purchase popup's three texts, inserting the item into the localized "popupDesc_buy"
 * format.
 */
using UnityEngine;

public class BuyPopupController : MonoBehaviour
{
	
    public TextMesh headlineText;
	public TextMesh buyText;
	public TextMesh priceText;
	
    public void SetTexts(string headline, string buy, string price)
    {
		buyText.text = string.Format(TextsData.GetText("popupDesc_buy"), buy);
        priceText.text = price;
        headlineText.text = headline;
    }
}
