/*
 * Inspector references for one level card that SelectLevel fills from saved progress.
 */
using UnityEngine;

public class SelectLevelItem : MonoBehaviour
{
	public GameObject lockSprite;
	public UITexture levelImage;
	public GameObject levelCompleteLabel;
	public GameObject starsWidget;
	public UISprite[] starsSprites;
	public UILabel timeLabel;	
}
