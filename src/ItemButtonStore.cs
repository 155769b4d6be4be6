/*
 * Fills a store item button. Empty currency or price text leaves the label as it was, and the icon
 * index is set on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButtonStore : BaseUIButtonScript
{
	public Text currencyLabel;              
	public Text localPriceLabel;             
	public ImageArray icon;                    
	

	public void setButton (string currency, string localPrice, int iconIndex) {    
		if (!string.IsNullOrEmpty(currency)) {
			currencyLabel.text = currency;
		}			
		if (!string.IsNullOrEmpty(localPrice)) {
			localPriceLabel.text = localPrice;
		}	
		icon.index = iconIndex;
	}
}
