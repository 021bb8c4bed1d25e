using UnityEngine;

/// <summary>
/// A popup with a character's picture beside the text: the agent, the mechanic or a boss.
/// </summary>
public class CharacterPopup : Popup
{
	const string PicPath = "Sprites/Characters/";

	public SpriteRenderer pic;

	protected override void Awake()
	{
		if (pic == null)
			pic = AddPart("pic", new Vector3(-300f, 0f, 0f)).AddComponent<SpriteRenderer>();
		base.Awake();
	}

	public void SetPic(string id)
	{
		pic.sprite = Resources.Load<Sprite>(PicPath + id);
	}
}
