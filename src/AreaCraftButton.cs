/*
 * Radio-style image toggle: SetOn paints every listed button with spOff, then sets this Image to
 * spOn last, so it ends on even if it is in the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaCraftButton : MonoBehaviour {
	public Sprite spOn;
	public Sprite spOff;

	public Image[] buttons;

	Image img;

	void Awake()
	{
		img = GetComponent<Image>();
	}

	public void SetOn()
	{
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].sprite = spOff;
		}
		img.sprite = spOn;
	}
}
