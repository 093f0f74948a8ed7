/*
 * Shows the try-character bonus currency amount each time the tile is enabled.
 */
using UnityEngine;

public class TileComponentAd : TileComponentBase 
{
	[SerializeField]
	private UILabel bonusPriceLabel;
	
	private void OnEnable()
	{
		bonusPriceLabel.text = Singleton<TryCharacterController>.Instance.tryCharacterBonusCurrency.ToString();
	}
}
